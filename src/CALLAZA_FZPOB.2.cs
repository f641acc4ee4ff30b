/*
 * Lets the user tick rows in a list whose query and current selection come from the parent form,
 * then hands the ticked codes back to that parent. The constructor finds the parent
 * (CALLAZA_FDHLCZ or CALLAZA_FDHLU) and takes its parameter Hashtable, which holds the query under
 * "SELECT" and the selected codes under "DATA". On load, the matrix CALLAZA_M is filled from the
 * query, and each row whose Col1 code is a key in DATA gets its Col7 box ticked. Confirming
 * rewrites DATA in place from the ticked rows and sets the parent's CALLAZA_p_ActiveFZPOB flag to
 * true. Cancelling sets that flag to false and leaves DATA as it was.
 */
using System;
using System.Collections;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using SAPbobsCOM;
using SAPbouiCOM;

namespace CALLAZA.INTRASTAT
{
    public partial class CALLAZA_FZPOB : CALLAZA_Form
    {
        public CALLAZA_FZPOB(
            CALLAZA_AddOn callaza_a_clsAddOn,
            string callaza_a_sFormName,
            Object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_sErrMsg = String.Empty;
            // **********************************************
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // **********************************************
            if (callaza_a_ParentObject != null)
            {
                // The parent is told apart by its full type name, so renaming or moving
                // CALLAZA_FDHLCZ or CALLAZA_FDHLU makes neither case match. The shared table then
                // stays unset and loading the form fails.
                string callaza_l_sFormType = this.CALLAZA_p_ParentObject.GetType().FullName;
                switch(callaza_l_sFormType)
                {
                    // For any other parent type, both parent references stay null, so the buttons
                    // close the form without setting a flag.
                    case "CALLAZA.INTRASTAT.CALLAZA_FDHLCZ":
                        _clsFDHLCZ = (CALLAZA_FDHLCZ)this.CALLAZA_p_ParentObject;
                        _htParent_FZPOB = _clsFDHLCZ.CALLAZA_p_FParamsFZPOB;
                        break;
                    case "CALLAZA.INTRASTAT.CALLAZA_FDHLU":
                        _clsFDHLU = (CALLAZA_FDHLU)this.CALLAZA_p_ParentObject;
                        _htParent_FZPOB = _clsFDHLU.CALLAZA_p_FParamsFZPOB;
                        break;
                }
            }
        }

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


        /// <summary>
        /// The matrix is filled and ticked before the base load handler runs.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_B1":
                        // The ticked codes must be read before Close, while the matrix cells can
                        // still be reached.
                        m_GetMatrix();
                        // Only one parent reference is ever set by the constructor, so at most one
                        // flag changes.
                        if (_clsFDHLCZ != null)
                            _clsFDHLCZ.CALLAZA_p_ActiveFZPOB = true;
                        else if (_clsFDHLU != null)
                            _clsFDHLU.CALLAZA_p_ActiveFZPOB = true;
                        CALLAZA_p_SboForm.Close();
                        break;
                    case "CALLAZA_B2": // zrusit
                        if (_clsFDHLCZ != null)
                            _clsFDHLCZ.CALLAZA_p_ActiveFZPOB = false;
                        else if (_clsFDHLU != null)
                            _clsFDHLU.CALLAZA_p_ActiveFZPOB = false;
                        CALLAZA_p_SboForm.Close();
                        break;
                }
            }
            catch
            {
            }
            // Any exception in the switch is swallowed, so the base handler always runs and
            // assigns BubbleEvent.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

// **********************************************************************
// pomocne procedury a funkcie 
// **********************************************************************
       
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                // Both keys must be present: a missing "SELECT" gives null from the Hashtable
                // indexer, ToString then throws, and the message box below shows the error instead
                // of loading.
                string callaza_l_sSelect = _htParent_FZPOB["SELECT"].ToString();
                _htData = (Hashtable)_htParent_FZPOB["DATA"];
                // **************************************
                _sboMatrix = (Matrix)CALLAZA_p_SboForm.Items.Item("CALLAZA_M").Specific;
                // The matrix must be filled before m_SetMatrix, because the ticks are applied to
                // the rows it contains.
                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(CALLAZA_p_SboForm, "CALLAZA_M", callaza_l_sSelect);
                m_SetMatrix();
                // **************************************
                _sboMatrix.AutoResizeColumns();
                if (!CALLAZA_p_SboForm.Selected) CALLAZA_p_SboForm.Select();
                CALLAZA_m_ModeOk();
            }
            catch (Exception ex)
            {
                CALLAZA_p_SboApplication.MessageBox(ex.Message, 1);
            }
        }

        /// <summary>
        /// Ticks each loaded row whose Col1 code is a key in DATA and leaves the other rows
        /// unchanged. Matrix rows are 1-based. Example: DATA keys A and C with rows A, B, C tick
        /// rows 1 and 3.
        /// </summary>
        private void m_SetMatrix()
        {
            try
            {
                // With an empty DATA table no row is visited and nothing is ticked.
                if (_htData.Count > 0)
                {
                    string callaza_l_sKod = "";
                    for (int i = 1; i <= _sboMatrix.RowCount; i++)
                    {
                        _sboEditKod = (EditText)_sboMatrix.Columns.Item("Col1").Cells.Item(i).Specific;
                        callaza_l_sKod = _sboEditKod.Value;
                        if (_htData.ContainsKey(callaza_l_sKod))
                        {
                            _sboCheckBox = (CheckBox)_sboMatrix.Columns.Item("Col7").Cells.Item(i).Specific;
                            _sboCheckBox.Checked = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }

        }

        /// <summary>
        /// Rebuilds DATA from the ticked rows and drops every earlier entry. Because Hashtable.Add
        /// throws on a duplicate key, two ticked rows with the same Col1 code raise an exception.
        /// That exception ends in the button handler's empty catch, so the flag is not set and the
        /// form stays open.
        /// </summary>
        private void m_GetMatrix()
        {
            try
            {
                _htData.Clear();
                string callaza_l_sKod = "";
                for (int i = 1; i <= _sboMatrix.RowCount; i++)
                {
                    _sboCheckBox = (CheckBox)_sboMatrix.Columns.Item("Col7").Cells.Item(i).Specific;
                    if (_sboCheckBox.Checked)
                    {
                        _sboEditKod = (EditText)_sboMatrix.Columns.Item("Col1").Cells.Item(i).Specific;
                        callaza_l_sKod = _sboEditKod.Value;
                        // Only the key is used later, by ContainsKey in m_SetMatrix, so the value
                        // is an empty string.
                        _htData.Add(callaza_l_sKod, "");
                    }
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }

        }
        // **********************************************************************
    }
}
