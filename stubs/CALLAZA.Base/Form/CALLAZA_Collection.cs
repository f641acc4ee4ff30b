// Stand-in for the base framework's keyed collection (CALLAZA.Base.Collections.CALLAZA_Collection):
// entries in insertion order, reachable by position and by key (keys compared as written). The
// form's item and matrix collections are built on it.
using System;
using System.Collections;
using System.Collections.Generic;

namespace CALLAZA.Base.Collections
{
    public class CALLAZA_Collection : IEnumerable
    {
        private readonly List<object> callaza_i_lstValues = new List<object>();
        private readonly Dictionary<string, int> callaza_i_dictKeys = new Dictionary<string, int>(StringComparer.Ordinal);

        public int Count
        {
            get { return callaza_i_lstValues.Count; }
        }

        public object this[int callaza_a_iIndex]
        {
            get { return callaza_i_lstValues[callaza_a_iIndex]; }
        }

        /// <summary>The entry with the key, null when there is none.</summary>
        public object this[string callaza_a_sKey]
        {
            get
            {
                int i;
                return callaza_i_dictKeys.TryGetValue(callaza_a_sKey ?? "", out i) ? callaza_i_lstValues[i] : null;
            }
        }

        public bool CALLAZA_m_Contains(string callaza_a_sKey)
        {
            return callaza_i_dictKeys.ContainsKey(callaza_a_sKey ?? "");
        }

        /// <summary>Adds an entry; an existing key gets the new value in its place.</summary>
        public void CALLAZA_m_Add(string callaza_a_sKey, object callaza_a_oValue)
        {
            int i;
            if (callaza_i_dictKeys.TryGetValue(callaza_a_sKey ?? "", out i))
            {
                callaza_i_lstValues[i] = callaza_a_oValue;
                return;
            }
            callaza_i_dictKeys[callaza_a_sKey ?? ""] = callaza_i_lstValues.Count;
            callaza_i_lstValues.Add(callaza_a_oValue);
        }

        public virtual IEnumerator GetEnumerator()
        {
            return callaza_i_lstValues.ToArray().GetEnumerator();
        }
    }
}
