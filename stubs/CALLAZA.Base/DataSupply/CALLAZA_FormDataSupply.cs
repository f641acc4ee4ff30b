// Stand-in for the base framework's form data supply (a form's CALLAZA_p_FormDataSupply): the records
// of a query shown one at a time in the form's items. Each column of the query is named after the
// item it fills (AS "CALLAZA_EOKO@"); the value goes to the item's CALLAZA_p_ValueConverted as text
// in its SQL form (dates "yyyyMMdd", numbers with '.', NULL as "").
using System;
using System.Collections;
using CALLAZA.Base.DataSupply;

namespace CALLAZA.Base.Form
{
    /// <summary>
    /// Record navigation over one query for one form.
    /// </summary>
    public class CALLAZA_FormDataSupply
    {
        private readonly CALLAZA_Form callaza_i_clsForm;
        private CALLAZA_DataSupply callaza_i_clsDataSupply;
        private string callaza_i_sSql = "";
        private int callaza_i_iCurrentRecord = 0;
        private bool callaza_i_bAlwaysRefreshRecord = false;

        public CALLAZA_FormDataSupply(CALLAZA_Form callaza_a_clsForm)
        {
            callaza_i_clsForm = callaza_a_clsForm;
            callaza_i_clsDataSupply = new CALLAZA_DataSupply(new System.Data.DataTable());
        }

        #region Properties

        /// <summary>
        /// The rows of the last query.
        /// </summary>
        public CALLAZA_DataSupply CALLAZA_p_DataSupply
        {
            get { return callaza_i_clsDataSupply; }
        }

        public int CALLAZA_p_RecordCount
        {
            get { return callaza_i_clsDataSupply.CALLAZA_p_Rows.Count; }
        }

        /// <summary>
        /// Index (0-based) of the record shown in the form.
        /// </summary>
        public int CALLAZA_p_CurrentRecord
        {
            get { return callaza_i_iCurrentRecord; }
            set { callaza_i_iCurrentRecord = value; }
        }

        /// <summary>
        /// When set, every move runs the query again first, so the record shown reflects changes
        /// saved elsewhere.
        /// </summary>
        public bool CALLAZA_p_AlwaysRefreshRecord
        {
            get { return callaza_i_bAlwaysRefreshRecord; }
            set { callaza_i_bAlwaysRefreshRecord = value; }
        }

        #endregion

        #region Loading

        /// <summary>
        /// Runs the query and keeps its rows; the current record becomes the first. The items are
        /// written by the moves and the Refresh... methods.
        /// </summary>
        public void CALLAZA_m_GetDataSupply(string callaza_a_sSql)
        {
            callaza_i_sSql = callaza_a_sSql ?? "";
            CALLAZA_DataSupply callaza_l_old = callaza_i_clsDataSupply;
            callaza_i_clsDataSupply = new CALLAZA_DataSupply(callaza_i_clsForm.CALLAZA_p_SboCompany, callaza_i_sSql);
            if (callaza_l_old != null) callaza_l_old.Dispose();
            callaza_i_iCurrentRecord = 0;
        }

        /// <summary>
        /// Runs the last query again; the current record index stays (within the new count).
        /// </summary>
        public void CALLAZA_m_RefreshDataSupply()
        {
            if (callaza_i_sSql == "")
            {
                return;
            }
            int callaza_l_iCurrent = callaza_i_iCurrentRecord;
            CALLAZA_m_GetDataSupply(callaza_i_sSql);
            int callaza_l_iCount = CALLAZA_p_RecordCount;
            callaza_i_iCurrentRecord = callaza_l_iCount == 0 ? 0 : Math.Max(0, Math.Min(callaza_l_iCurrent, callaza_l_iCount - 1));
        }

        /// <summary>
        /// Runs the query and shows its first record in the items (nothing is written when it
        /// returns no row).
        /// </summary>
        public void CALLAZA_m_SetItemsValuesFromRecord(string callaza_a_sSql)
        {
            CALLAZA_m_GetDataSupply(callaza_a_sSql);
            CALLAZA_m_Show(0);
        }

        #endregion

        #region Moves

        public void CALLAZA_m_MoveFirst()
        {
            CALLAZA_m_MoveTo(0);
        }

        public void CALLAZA_m_MoveLast()
        {
            if (callaza_i_bAlwaysRefreshRecord) CALLAZA_m_RefreshDataSupply();
            CALLAZA_m_Show(CALLAZA_p_RecordCount - 1);
        }

        public void CALLAZA_m_MoveNext()
        {
            CALLAZA_m_MoveTo(callaza_i_iCurrentRecord + 1);
        }

        public void CALLAZA_m_MovePrevious()
        {
            CALLAZA_m_MoveTo(callaza_i_iCurrentRecord - 1);
        }

        private void CALLAZA_m_MoveTo(int callaza_a_iRecord)
        {
            if (callaza_i_bAlwaysRefreshRecord) CALLAZA_m_RefreshDataSupply();
            CALLAZA_m_Show(callaza_a_iRecord);
        }

        /// <summary>
        /// Shows the record with this index; an index outside the rows (e.g. -1 for "not found")
        /// changes nothing.
        /// </summary>
        public void CALLAZA_m_RefreshItemsValues(int callaza_a_iRecord)
        {
            CALLAZA_m_Show(callaza_a_iRecord);
        }

        /// <summary>
        /// Writes the current record to the items again.
        /// </summary>
        public void CALLAZA_m_RefreshCurrentItemsValues()
        {
            CALLAZA_m_Show(callaza_i_iCurrentRecord);
        }

        /// <summary>
        /// Writes the columns of one record to the items named like them and clears the items'
        /// changed flags.
        /// </summary>
        private void CALLAZA_m_Show(int callaza_a_iRecord)
        {
            if (callaza_a_iRecord < 0 || callaza_a_iRecord >= CALLAZA_p_RecordCount)
            {
                return;
            }
            callaza_i_iCurrentRecord = callaza_a_iRecord;
            CALLAZA_DSColumns callaza_l_clsColumns = callaza_i_clsDataSupply.CALLAZA_p_Rows[callaza_a_iRecord].CALLAZA_p_Columns;
            CALLAZA_Items callaza_l_clsItems = callaza_i_clsForm.CALLAZA_p_Items;
            if (callaza_l_clsItems == null)
            {
                return;
            }
            // a stored record is shown without item events (no et_COMBO_SELECT from its values)
            SAPbouiCOM.Form callaza_l_sboForm = callaza_i_clsForm.CALLAZA_p_SboForm;
            bool callaza_l_bSilent = callaza_l_sboForm != null && callaza_l_sboForm.SilentValues;
            if (callaza_l_sboForm != null) callaza_l_sboForm.SilentValues = true;
            try
            {
                foreach (CALLAZA_Item callaza_l_clsItem in callaza_l_clsItems)
                {
                    string callaza_l_sUID = callaza_l_clsItem.CALLAZA_p_ItemUID;
                    if (callaza_l_clsColumns.CALLAZA_m_Contains(callaza_l_sUID))
                    {
                        callaza_l_clsItem.CALLAZA_p_ValueConverted = callaza_l_clsColumns[callaza_l_sUID].CALLAZA_p_Value;
                    }
                }
            }
            finally
            {
                if (callaza_l_sboForm != null) callaza_l_sboForm.SilentValues = callaza_l_bSilent;
            }
            callaza_l_clsItems.CALLAZA_m_ResetItemsChangedProperty();
        }

        #endregion
    }
}
