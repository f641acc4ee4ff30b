// Stand-in for the base framework's record API (CALLAZA.Base.Record): values that a form writes to
// its tables besides the values of its items (a form's CALLAZA_p_AdditiveValues).
using System;
using System.Collections;
using System.Collections.Generic;

namespace CALLAZA.Base.Record
{
    /// <summary>
    /// One additive value: alias, table ("CALLAZA_IOHLA"), field ("U_CALLAZA_LC") and text value.
    /// </summary>
    public class CALLAZA_AdditiveValue
    {
        public CALLAZA_AdditiveValue(string callaza_a_sAlias, string callaza_a_sTable, string callaza_a_sField, string callaza_a_sValue)
        {
            CALLAZA_p_Alias = callaza_a_sAlias ?? "";
            CALLAZA_p_Table = callaza_a_sTable ?? "";
            CALLAZA_p_Field = callaza_a_sField ?? "";
            CALLAZA_p_Value = callaza_a_sValue ?? "";
        }

        public string CALLAZA_p_Alias { get; private set; }
        public string CALLAZA_p_Table { get; private set; }
        public string CALLAZA_p_Field { get; private set; }
        public string CALLAZA_p_Value { get; set; }
    }

    /// <summary>
    /// Collection of additive values keyed by alias; adding an alias again replaces its value.
    /// </summary>
    public class CALLAZA_AdditiveValues : IEnumerable
    {
        private readonly List<CALLAZA_AdditiveValue> callaza_i_lstValues = new List<CALLAZA_AdditiveValue>();

        public CALLAZA_AdditiveValues()
        {
        }

        public int Count
        {
            get { return callaza_i_lstValues.Count; }
        }

        public CALLAZA_AdditiveValue this[int callaza_a_iIndex]
        {
            get { return callaza_i_lstValues[callaza_a_iIndex]; }
        }

        public CALLAZA_AdditiveValue this[string callaza_a_sAlias]
        {
            get
            {
                int i = CALLAZA_m_IndexOf(callaza_a_sAlias);
                return i >= 0 ? callaza_i_lstValues[i] : null;
            }
        }

        public void CALLAZA_m_Add(string callaza_a_sAlias, string callaza_a_sTable, string callaza_a_sField, string callaza_a_sValue)
        {
            CALLAZA_AdditiveValue callaza_l_val = new CALLAZA_AdditiveValue(callaza_a_sAlias, callaza_a_sTable, callaza_a_sField, callaza_a_sValue);
            int i = CALLAZA_m_IndexOf(callaza_a_sAlias);
            if (i >= 0)
            {
                callaza_i_lstValues[i] = callaza_l_val;
            }
            else
            {
                callaza_i_lstValues.Add(callaza_l_val);
            }
        }

        public void Clear()
        {
            callaza_i_lstValues.Clear();
        }

        /// <summary>
        /// The values meant for one table (names compared without "@" and quotes, ignoring case).
        /// </summary>
        public List<CALLAZA_AdditiveValue> CALLAZA_m_ForTable(string callaza_a_sTable)
        {
            string callaza_l_sTable = CALLAZA_m_PlainTableName(callaza_a_sTable);
            List<CALLAZA_AdditiveValue> callaza_l_lst = new List<CALLAZA_AdditiveValue>();
            foreach (CALLAZA_AdditiveValue v in callaza_i_lstValues)
            {
                if (string.Equals(CALLAZA_m_PlainTableName(v.CALLAZA_p_Table), callaza_l_sTable, StringComparison.OrdinalIgnoreCase))
                {
                    callaza_l_lst.Add(v);
                }
            }
            return callaza_l_lst;
        }

        internal static string CALLAZA_m_PlainTableName(string callaza_a_sTable)
        {
            return (callaza_a_sTable ?? "").Trim().Trim('[', ']', '"').TrimStart('@');
        }

        private int CALLAZA_m_IndexOf(string callaza_a_sAlias)
        {
            for (int i = 0; i < callaza_i_lstValues.Count; i++)
            {
                if (string.Equals(callaza_i_lstValues[i].CALLAZA_p_Alias, callaza_a_sAlias ?? "", StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }

        public IEnumerator GetEnumerator()
        {
            return callaza_i_lstValues.GetEnumerator();
        }
    }
}
