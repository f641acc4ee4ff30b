// Stand-in for the base framework's matrix wrappers (CALLAZA.Base.Form): a form's matrices
// (CALLAZA_Matrixes, by uid or position), one matrix (CALLAZA_Matrix) and its columns
// (CALLAZA_ColumnsMtx / CALLAZA_ColumnMtx). Rows are 1-based as in the client.
using System;
using System.Collections;
using CALLAZA.Base.Collections;

namespace CALLAZA.Base.Form
{
    /// <summary>
    /// Each lookup of CALLAZA_Matrixes rescans the form's items on Count, enumeration, access by
    /// position, or a uid it does not hold yet, and wraps only matrix items not held before, so
    /// matrices added to the form later still appear; a null or closed form leaves the collection
    /// empty. A CALLAZA_Matrix reads its control's Specific again on every call. Columns are not
    /// cached: each lookup or enumeration wraps the current column anew, and an unknown column uid
    /// gives null.
    /// </summary>
    public class CALLAZA_Matrixes : CALLAZA_Collection
    {
        private readonly SAPbouiCOM.Form callaza_i_sboForm;

        public CALLAZA_Matrixes(SAPbouiCOM.Form callaza_a_sboForm)
        {
            callaza_i_sboForm = callaza_a_sboForm;
            CALLAZA_m_Sync();
        }

        private void CALLAZA_m_Sync()
        {
            if (callaza_i_sboForm == null || !callaza_i_sboForm.IsOpen)
            {
                return;
            }
            foreach (SAPbouiCOM.Item callaza_l_sboItem in callaza_i_sboForm.Items)
            {
                if (callaza_l_sboItem.Type == SAPbouiCOM.BoFormItemTypes.it_MATRIX && !CALLAZA_m_Contains(callaza_l_sboItem.UniqueID))
                {
                    CALLAZA_m_Add(callaza_l_sboItem.UniqueID, new CALLAZA_Matrix(callaza_l_sboItem));
                }
            }
        }

        /// <summary>The matrix with the uid; null when the form has no such matrix.</summary>
        public new CALLAZA_Matrix this[string callaza_a_sMatrixUID]
        {
            get
            {
                if (!CALLAZA_m_Contains(callaza_a_sMatrixUID)) CALLAZA_m_Sync();
                return base[callaza_a_sMatrixUID] as CALLAZA_Matrix;
            }
        }

        /// <summary>The matrix at the position (0-based, in the form's item order).</summary>
        public new CALLAZA_Matrix this[int callaza_a_iIndex]
        {
            get
            {
                CALLAZA_m_Sync();
                return (CALLAZA_Matrix)base[callaza_a_iIndex];
            }
        }

        public new int Count
        {
            get
            {
                CALLAZA_m_Sync();
                return base.Count;
            }
        }

        public override IEnumerator GetEnumerator()
        {
            CALLAZA_m_Sync();
            return base.GetEnumerator();
        }
    }

    public class CALLAZA_Matrix
    {
        private readonly SAPbouiCOM.Item callaza_i_sboItem;
        private readonly CALLAZA_ColumnsMtx callaza_i_clsColumns;

        public CALLAZA_Matrix(SAPbouiCOM.Item callaza_a_sboItem)
        {
            callaza_i_sboItem = callaza_a_sboItem;
            callaza_i_clsColumns = new CALLAZA_ColumnsMtx(this);
        }

        public string CALLAZA_p_MatrixUID
        {
            get { return callaza_i_sboItem.UniqueID; }
        }

        public SAPbouiCOM.Item CALLAZA_p_SboItem
        {
            get { return callaza_i_sboItem; }
        }

        public SAPbouiCOM.Matrix CALLAZA_p_SboMatrix
        {
            get { return (SAPbouiCOM.Matrix)callaza_i_sboItem.Specific; }
        }

        public CALLAZA_ColumnsMtx CALLAZA_p_ColumnsMtx
        {
            get { return callaza_i_clsColumns; }
        }

        public int CALLAZA_m_RowsCount()
        {
            return CALLAZA_p_SboMatrix.RowCount;
        }

        /// <summary>The stored value of a cell (edit: its value, dates "yyyyMMdd"; combo: the
        /// selected value; check box: ValOn or ValOff). Row is 1-based.</summary>
        public string CALLAZA_m_GetCellValue(string callaza_a_sColumnUID, int callaza_a_iRow)
        {
            object callaza_l_spec = CALLAZA_p_SboMatrix.Columns.Item(callaza_a_sColumnUID).Cells.Item(callaza_a_iRow).Specific;
            switch (callaza_l_spec)
            {
                case SAPbouiCOM.EditText e: return e.Value ?? "";
                case SAPbouiCOM.ComboBox c: return c.Value ?? "";
                case SAPbouiCOM.CheckBox ch: return ch.Checked ? ch.ValOn : ch.ValOff;
                default: return "";
            }
        }

        /// <summary>Removes all rows.</summary>
        public void CALLAZA_m_Clear()
        {
            CALLAZA_p_SboMatrix.Clear();
        }
    }

    public class CALLAZA_ColumnsMtx : IEnumerable
    {
        private readonly CALLAZA_Matrix callaza_i_clsMatrix;

        public CALLAZA_ColumnsMtx(CALLAZA_Matrix callaza_a_clsMatrix)
        {
            callaza_i_clsMatrix = callaza_a_clsMatrix;
        }

        public int Count
        {
            get { return callaza_i_clsMatrix.CALLAZA_p_SboMatrix.Columns.Count; }
        }

        public CALLAZA_ColumnMtx this[string callaza_a_sColumnUID]
        {
            get
            {
                SAPbouiCOM.Columns callaza_l_cols = callaza_i_clsMatrix.CALLAZA_p_SboMatrix.Columns;
                return callaza_l_cols.Exists(callaza_a_sColumnUID ?? "") ? new CALLAZA_ColumnMtx(callaza_l_cols.Item(callaza_a_sColumnUID)) : null;
            }
        }

        public IEnumerator GetEnumerator()
        {
            foreach (SAPbouiCOM.Column callaza_l_col in callaza_i_clsMatrix.CALLAZA_p_SboMatrix.Columns)
            {
                yield return new CALLAZA_ColumnMtx(callaza_l_col);
            }
        }
    }

    public class CALLAZA_ColumnMtx
    {
        private readonly SAPbouiCOM.Column callaza_i_sboColumn;

        public CALLAZA_ColumnMtx(SAPbouiCOM.Column callaza_a_sboColumn)
        {
            callaza_i_sboColumn = callaza_a_sboColumn;
        }

        public SAPbouiCOM.Column CALLAZA_p_SboColumn
        {
            get { return callaza_i_sboColumn; }
        }
    }
}
