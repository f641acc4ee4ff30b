// Stand-in for the base framework's item collection of a form (CALLAZA.Base.Form.CALLAZA_Items):
// the form's items as CALLAZA_Item by uid, in the form's order; items added to the form later are
// taken in when they are asked for. CALLAZA_p_ItemsChanged is a new collection of the items whose
// value changed (see CALLAZA_Item).
using System;
using System.Collections;
using CALLAZA.Base.Collections;

namespace CALLAZA.Base.Form
{
    public class CALLAZA_Items : CALLAZA_Collection
    {
        private readonly SAPbouiCOM.Form callaza_i_sboForm;

        /// <summary>The items of a form (null: a plain collection filled with CALLAZA_m_Add).</summary>
        public CALLAZA_Items(SAPbouiCOM.Form callaza_a_sboForm)
        {
            callaza_i_sboForm = callaza_a_sboForm;
            CALLAZA_m_Sync();
        }

        public CALLAZA_Items() : this(null)
        {
        }

        /// <summary>Wraps the form's items not wrapped yet.</summary>
        private void CALLAZA_m_Sync()
        {
            if (callaza_i_sboForm == null || !callaza_i_sboForm.IsOpen)
            {
                return;
            }
            foreach (SAPbouiCOM.Item callaza_l_sboItem in callaza_i_sboForm.Items)
            {
                if (!CALLAZA_m_Contains(callaza_l_sboItem.UniqueID))
                {
                    CALLAZA_m_Add(callaza_l_sboItem.UniqueID, new CALLAZA_Item(callaza_i_sboForm, callaza_l_sboItem));
                }
            }
        }

        /// <summary>The item with the uid; null when the form has no such item.</summary>
        public new CALLAZA_Item this[string callaza_a_sItemUID]
        {
            get
            {
                CALLAZA_Item callaza_l_clsItem = base[callaza_a_sItemUID] as CALLAZA_Item;
                if (callaza_l_clsItem == null && callaza_i_sboForm != null && callaza_i_sboForm.IsOpen
                    && callaza_i_sboForm.Items.Exists(callaza_a_sItemUID ?? ""))
                {
                    callaza_l_clsItem = new CALLAZA_Item(callaza_i_sboForm, callaza_i_sboForm.Items.Item(callaza_a_sItemUID));
                    CALLAZA_m_Add(callaza_a_sItemUID, callaza_l_clsItem);
                }
                return callaza_l_clsItem;
            }
        }

        public new CALLAZA_Item this[int callaza_a_iIndex]
        {
            get
            {
                CALLAZA_m_Sync();
                return (CALLAZA_Item)base[callaza_a_iIndex];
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

        /// <summary>The items whose value changed since the last reset.</summary>
        public CALLAZA_Items CALLAZA_p_ItemsChanged
        {
            get
            {
                CALLAZA_Items callaza_l_clsChanged = new CALLAZA_Items();
                foreach (CALLAZA_Item callaza_l_clsItem in this)
                {
                    if (callaza_l_clsItem.CALLAZA_p_HasValue && callaza_l_clsItem.CALLAZA_p_ValueChanged)
                    {
                        callaza_l_clsChanged.CALLAZA_m_Add(callaza_l_clsItem.CALLAZA_p_ItemUID, callaza_l_clsItem);
                    }
                }
                return callaza_l_clsChanged;
            }
        }

        /// <summary>Clears the changed flags; the current values become the unchanged values.</summary>
        public void CALLAZA_m_ResetItemsChangedProperty()
        {
            foreach (CALLAZA_Item callaza_l_clsItem in this)
            {
                callaza_l_clsItem.CALLAZA_m_ResetChanged();
            }
        }

        public override IEnumerator GetEnumerator()
        {
            CALLAZA_m_Sync();
            return base.GetEnumerator();
        }
    }
}
