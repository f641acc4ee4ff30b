// Stand-in for the base framework's item wrapper (CALLAZA.Base.Form.CALLAZA_Item): one item of an
// add-on form with typed access to its control and its value as text.
//
// Values: CALLAZA_p_ValueConverted is the stored value (edit: the value, dates "yyyyMMdd"; combo:
// the selected value; check box / option button: its ValOn or ValOff; static text / button: the
// caption, which setting a value leaves alone). CALLAZA_p_Value is the value as the user sees it (dates in the client's date format),
// otherwise the same. An item without a control (the form's primary key holder when the form file
// has no "@" item) keeps its value in memory.
// Changed: CALLAZA_p_ValueChanged is true when it was set (the forms set it from VALIDATE and
// COMBO_SELECT; the base dispatcher does the same) or when the value differs from the value at the
// last CALLAZA_Items.CALLAZA_m_ResetItemsChangedProperty (so defaults written from code count too).
using System;
using SAPbouiCOM;

namespace CALLAZA.Base.Form
{
    public class CALLAZA_Item
    {
        private readonly SAPbouiCOM.Form callaza_i_sboForm;
        private readonly SAPbouiCOM.Item callaza_i_sboItem;
        private readonly string callaza_i_sItemUID;
        private string callaza_i_sOwnValue = "";
        private bool callaza_i_bValueChanged = false;
        private string callaza_i_sBaseline = null;

        public CALLAZA_Item(SAPbouiCOM.Form callaza_a_sboForm, SAPbouiCOM.Item callaza_a_sboItem)
        {
            callaza_i_sboForm = callaza_a_sboForm;
            callaza_i_sboItem = callaza_a_sboItem;
            callaza_i_sItemUID = callaza_a_sboItem == null ? "" : callaza_a_sboItem.UniqueID;
        }

        /// <summary>An item without a control (holds a value only).</summary>
        public CALLAZA_Item(string callaza_a_sItemUID)
        {
            callaza_i_sboForm = null;
            callaza_i_sboItem = null;
            callaza_i_sItemUID = callaza_a_sItemUID ?? "";
        }

        #region Control

        public string CALLAZA_p_ItemUID
        {
            get { return callaza_i_sItemUID; }
        }

        public SAPbouiCOM.Item CALLAZA_p_SboItem
        {
            get { return callaza_i_sboItem; }
        }

        private object CALLAZA_p_Specific
        {
            get { return callaza_i_sboItem == null ? null : callaza_i_sboItem.Specific; }
        }

        public SAPbouiCOM.ComboBox CALLAZA_p_SboComboBox
        {
            get { return CALLAZA_p_Specific as SAPbouiCOM.ComboBox; }
        }

        public SAPbouiCOM.CheckBox CALLAZA_p_SboCheckBox
        {
            get { return CALLAZA_p_Specific as SAPbouiCOM.CheckBox; }
        }

        public SAPbouiCOM.OptionBtn CALLAZA_p_SboOptionButton
        {
            get { return CALLAZA_p_Specific as SAPbouiCOM.OptionBtn; }
        }

        public SAPbouiCOM.StaticText CALLAZA_p_SboStaticText
        {
            get { return CALLAZA_p_Specific as SAPbouiCOM.StaticText; }
        }

        public SAPbouiCOM.Button CALLAZA_p_SboButton
        {
            get { return CALLAZA_p_Specific as SAPbouiCOM.Button; }
        }

        /// <summary>Whether the item holds a value (edit, combo, check box, option button, or no control).</summary>
        internal bool CALLAZA_p_HasValue
        {
            get
            {
                if (callaza_i_sboItem == null) return true;
                object callaza_l_spec = CALLAZA_p_Specific;
                return callaza_l_spec is EditText || callaza_l_spec is ComboBox || callaza_l_spec is CheckBox || callaza_l_spec is OptionBtn;
            }
        }

        #endregion

        #region Value

        /// <summary>The stored value as text (dates "yyyyMMdd").</summary>
        public string CALLAZA_p_ValueConverted
        {
            get
            {
                switch (CALLAZA_p_Specific)
                {
                    case null: return callaza_i_sOwnValue;
                    case EditText e: return e.Value ?? "";
                    case ComboBox c: return c.Value ?? "";
                    case CheckBox ch: return ch.Checked ? ch.ValOn : ch.ValOff;
                    case OptionBtn o: return o.Selected ? o.ValOn : o.ValOff;
                    case StaticText st: return st.Caption ?? "";
                    case Button b: return b.Caption ?? "";
                    default: return "";
                }
            }
            set
            {
                string callaza_l_sValue = value ?? "";
                switch (CALLAZA_p_Specific)
                {
                    case null:
                        callaza_i_sOwnValue = callaza_l_sValue;
                        break;
                    case EditText e:
                        e.Value = callaza_l_sValue;
                        break;
                    case ComboBox c:
                        CALLAZA_m_SetComboValue(callaza_i_sboForm, c, callaza_l_sValue);
                        break;
                    case CheckBox ch:
                        ch.Checked = callaza_l_sValue == ch.ValOn;
                        break;
                    case OptionBtn o:
                        o.Selected = callaza_l_sValue == o.ValOn;
                        break;
                    // static texts and buttons hold no value: their captions stay
                }
            }
        }

        /// <summary>The value as shown (dates in the client's date format).</summary>
        public string CALLAZA_p_Value
        {
            get
            {
                EditText callaza_l_e = CALLAZA_p_Specific as EditText;
                return callaza_l_e != null ? (callaza_l_e.String ?? "") : CALLAZA_p_ValueConverted;
            }
            set
            {
                EditText callaza_l_e = CALLAZA_p_Specific as EditText;
                if (callaza_l_e != null)
                {
                    callaza_l_e.String = value ?? "";
                }
                else
                {
                    CALLAZA_p_ValueConverted = value;
                }
            }
        }

        /// <summary>
        /// A combo box takes a valid value; a value that is no valid value (e.g. "" to clear it)
        /// goes to the data source the combo is bound to.
        /// </summary>
        private static void CALLAZA_m_SetComboValue(SAPbouiCOM.Form callaza_a_sboForm, ComboBox callaza_a_sboCombo, string callaza_a_sValue)
        {
            foreach (ValidValue callaza_l_vv in callaza_a_sboCombo.ValidValues)
            {
                if (callaza_l_vv.Value == callaza_a_sValue)
                {
                    callaza_a_sboCombo.Select(callaza_a_sValue, BoSearchKey.psk_ByValue);
                    return;
                }
            }
            DataBind callaza_l_bind = callaza_a_sboCombo.DataBind;
            if (callaza_a_sboForm != null && callaza_l_bind != null && callaza_l_bind.DataBound)
            {
                SAPbouiCOM.Form callaza_l_sboForm = callaza_a_sboForm;
                if (callaza_l_bind.TableName == "")
                {
                    callaza_l_sboForm.DataSources.UserDataSources.Item(callaza_l_bind.Alias).ValueEx = callaza_a_sValue;
                }
                else
                {
                    DBDataSource callaza_l_db = callaza_l_sboForm.DataSources.DBDataSources.Item(callaza_l_bind.TableName);
                    while (callaza_l_db.Size <= callaza_l_db.Offset) callaza_l_db.InsertRecord(callaza_l_db.Size);
                    callaza_l_db.SetValue(callaza_l_bind.Alias, callaza_l_db.Offset, callaza_a_sValue);
                }
                return;
            }
            if (callaza_a_sValue != "")
            {
                throw new ArgumentException("CALLAZA_Item: '" + callaza_a_sValue + "' is not a value of combo box " + callaza_a_sboCombo.Item.UniqueID);
            }
        }

        #endregion

        #region Changed / mandatory

        public bool CALLAZA_p_ValueChanged
        {
            get
            {
                if (callaza_i_bValueChanged) return true;
                return callaza_i_sBaseline != null && CALLAZA_p_HasValue && CALLAZA_p_ValueConverted != callaza_i_sBaseline;
            }
            set
            {
                callaza_i_bValueChanged = value;
                if (!value)
                {
                    callaza_i_sBaseline = CALLAZA_p_HasValue ? CALLAZA_p_ValueConverted : null;
                }
            }
        }

        /// <summary>Clears the changed flag; the current value becomes the unchanged value.</summary>
        internal void CALLAZA_m_ResetChanged()
        {
            CALLAZA_p_ValueChanged = false;
        }

        /// <summary>The item must have a value before the record is saved (TestMandatoryItems).</summary>
        public bool CALLAZA_p_Mandatory { get; set; }

        /// <summary>The message of TestMandatoryItems for this item when it is empty.</summary>
        public string CALLAZA_p_MandatoryErrMsg { get; set; } = "";

        #endregion

        public override string ToString()
        {
            return callaza_i_sItemUID;
        }
    }
}
