// Stand-in for the base framework's data supply (CALLAZA.Base.DataSupply): the rows of one query run
// through the DI stand-in, read by row index and column name (case-insensitive) as text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using CALLAZA.Base.DataProvider;

namespace CALLAZA.Base.DataSupply
{
    /// <summary>
    /// Result of one query: rows of columns. Values are text ("" for NULL, dates "yyyyMMdd").
    /// </summary>
    public class CALLAZA_DataSupply : IDisposable
    {
        private DataTable callaza_i_dtData;
        private CALLAZA_DSRows callaza_i_clsRows;
        private string callaza_i_sSql;

        /// <summary>
        /// Runs the query on the company and keeps its rows.
        /// </summary>
        public CALLAZA_DataSupply(SAPbobsCOM.Company callaza_a_sboCompany, string callaza_a_sSql)
        {
            callaza_i_sSql = callaza_a_sSql;
            callaza_i_dtData = CALLAZA_DbCommand.CALLAZA_m_Query(callaza_a_sboCompany, callaza_a_sSql);
            callaza_i_clsRows = new CALLAZA_DSRows(callaza_i_dtData);
        }

        /// <summary>
        /// Wraps rows already read.
        /// </summary>
        public CALLAZA_DataSupply(DataTable callaza_a_dtData)
        {
            callaza_i_sSql = "";
            callaza_i_dtData = callaza_a_dtData ?? new DataTable();
            callaza_i_clsRows = new CALLAZA_DSRows(callaza_i_dtData);
        }

        public CALLAZA_DSRows CALLAZA_p_Rows
        {
            get { return callaza_i_clsRows; }
        }

        public void Dispose()
        {
            if (callaza_i_dtData != null)
            {
                callaza_i_dtData.Dispose();
            }
            callaza_i_clsRows = new CALLAZA_DSRows(new DataTable());
        }
    }

    /// <summary>
    /// Rows of a data supply.
    /// </summary>
    public class CALLAZA_DSRows : IEnumerable
    {
        private readonly List<CALLAZA_DSRow> callaza_i_lstRows = new List<CALLAZA_DSRow>();

        public CALLAZA_DSRows(DataTable callaza_a_dtData)
        {
            foreach (DataRow callaza_l_dr in callaza_a_dtData.Rows)
            {
                callaza_i_lstRows.Add(new CALLAZA_DSRow(callaza_l_dr));
            }
        }

        public int Count
        {
            get { return callaza_i_lstRows.Count; }
        }

        public CALLAZA_DSRow this[int callaza_a_iIndex]
        {
            get { return callaza_i_lstRows[callaza_a_iIndex]; }
        }

        public IEnumerator GetEnumerator()
        {
            return callaza_i_lstRows.GetEnumerator();
        }
    }

    /// <summary>
    /// One row of a data supply.
    /// </summary>
    public class CALLAZA_DSRow
    {
        private readonly CALLAZA_DSColumns callaza_i_clsColumns;
        private readonly DataRow callaza_i_drRow;

        public CALLAZA_DSRow(DataRow callaza_a_drRow)
        {
            callaza_i_drRow = callaza_a_drRow;
            callaza_i_clsColumns = new CALLAZA_DSColumns(callaza_a_drRow);
        }

        public CALLAZA_DSColumns CALLAZA_p_Columns
        {
            get { return callaza_i_clsColumns; }
        }
    }

    /// <summary>
    /// Columns of one row, found by name without regard to case or by position.
    /// </summary>
    public class CALLAZA_DSColumns : IEnumerable
    {
        private readonly List<CALLAZA_DSColumn> callaza_i_lstColumns = new List<CALLAZA_DSColumn>();
        private readonly Dictionary<string, CALLAZA_DSColumn> callaza_i_dictColumns = new Dictionary<string, CALLAZA_DSColumn>(StringComparer.OrdinalIgnoreCase);

        public CALLAZA_DSColumns(DataRow callaza_a_drRow)
        {
            foreach (DataColumn callaza_l_dc in callaza_a_drRow.Table.Columns)
            {
                CALLAZA_DSColumn callaza_l_col = new CALLAZA_DSColumn(callaza_l_dc.ColumnName, callaza_a_drRow[callaza_l_dc]);
                callaza_i_lstColumns.Add(callaza_l_col);
                if (!callaza_i_dictColumns.ContainsKey(callaza_l_dc.ColumnName))
                {
                    callaza_i_dictColumns.Add(callaza_l_dc.ColumnName, callaza_l_col);
                }
            }
        }

        public int Count
        {
            get { return callaza_i_lstColumns.Count; }
        }

        /// <summary>
        /// Column by name; an unknown name throws.
        /// </summary>
        public CALLAZA_DSColumn this[string callaza_a_sName]
        {
            get
            {
                CALLAZA_DSColumn callaza_l_col;
                if (callaza_a_sName != null && callaza_i_dictColumns.TryGetValue(callaza_a_sName, out callaza_l_col))
                {
                    return callaza_l_col;
                }
                throw new ArgumentException("CALLAZA_DataSupply: column '" + callaza_a_sName + "' does not exist");
            }
        }

        public CALLAZA_DSColumn this[int callaza_a_iIndex]
        {
            get { return callaza_i_lstColumns[callaza_a_iIndex]; }
        }

        public bool CALLAZA_m_Contains(string callaza_a_sName)
        {
            return callaza_a_sName != null && callaza_i_dictColumns.ContainsKey(callaza_a_sName);
        }

        public IEnumerator GetEnumerator()
        {
            return callaza_i_lstColumns.GetEnumerator();
        }
    }

    /// <summary>
    /// One value of a row.
    /// </summary>
    public class CALLAZA_DSColumn
    {
        private readonly string callaza_i_sName;
        private readonly object callaza_i_oRawValue;

        public CALLAZA_DSColumn(string callaza_a_sName, object callaza_a_oValue)
        {
            callaza_i_sName = callaza_a_sName;
            callaza_i_oRawValue = callaza_a_oValue;
        }

        /// <summary>
        /// The value as text: "" for NULL, dates "yyyyMMdd", numbers in invariant form.
        /// </summary>
        public string CALLAZA_p_Value
        {
            get { return CALLAZA_DbCommand.CALLAZA_m_ValueToString(callaza_i_oRawValue); }
        }
    }
}
