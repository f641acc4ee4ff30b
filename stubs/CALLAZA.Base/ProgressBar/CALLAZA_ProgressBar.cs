// Stand-in for the base framework's progress bar (CALLAZA.Base.ProgressBar): shows the progress of a
// long job in an edit item of a form as a text bar ("[########------------]  40 %").
using System;
using System.Globalization;
using System.Text;

namespace CALLAZA.Base.ProgressBar
{
    public class CALLAZA_ProgressBar
    {
        private const int callaza_c_iWidth = 20;

        private readonly SAPbouiCOM.Form callaza_i_sboForm;
        private readonly string callaza_i_sItemUID;
        private readonly string callaza_i_sOriginalValue;
        private long callaza_i_lMaxValue = 100;
        private long callaza_i_lCurrentValue = 0;

        /// <summary>
        /// Progress bar in the edit item of the form; the item's value is kept for Restore.
        /// </summary>
        public CALLAZA_ProgressBar(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sItemUID)
        {
            callaza_i_sboForm = callaza_a_sboForm;
            callaza_i_sItemUID = callaza_a_sItemUID;
            SAPbouiCOM.EditText callaza_l_et = CALLAZA_m_Edit();
            callaza_i_sOriginalValue = callaza_l_et == null ? "" : callaza_l_et.Value;
        }

        public long CALLAZA_p_ProgressMaxValue
        {
            get { return callaza_i_lMaxValue; }
            set { callaza_i_lMaxValue = value; }
        }

        public long CALLAZA_p_ProgressCurrentValue
        {
            get { return callaza_i_lCurrentValue; }
            set { callaza_i_lCurrentValue = value; }
        }

        /// <summary>
        /// Percent done (0..100).
        /// </summary>
        public int CALLAZA_p_Percent
        {
            get
            {
                if (callaza_i_lMaxValue <= 0) return callaza_i_lCurrentValue > 0 ? 100 : 0;
                long p = callaza_i_lCurrentValue * 100 / callaza_i_lMaxValue;
                return (int)Math.Max(0, Math.Min(100, p));
            }
        }

        /// <summary>
        /// The bar text for the current values.
        /// </summary>
        public string CALLAZA_p_Text
        {
            get
            {
                int callaza_l_iPercent = CALLAZA_p_Percent;
                int callaza_l_iFilled = callaza_l_iPercent * callaza_c_iWidth / 100;
                StringBuilder sb = new StringBuilder("[");
                sb.Append('#', callaza_l_iFilled).Append('-', callaza_c_iWidth - callaza_l_iFilled).Append("] ");
                sb.Append(callaza_l_iPercent.ToString(CultureInfo.InvariantCulture).PadLeft(3)).Append(" %");
                return sb.ToString();
            }
        }

        /// <summary>
        /// Writes the bar into the item.
        /// </summary>
        public void CALLAZA_m_Refresh()
        {
            SAPbouiCOM.EditText callaza_l_et = CALLAZA_m_Edit();
            if (callaza_l_et != null)
            {
                callaza_l_et.Value = CALLAZA_p_Text;
            }
        }

        /// <summary>
        /// Puts back the item's value from before the bar and resets the counters.
        /// </summary>
        public void CALLAZA_m_Restore()
        {
            callaza_i_lCurrentValue = 0;
            SAPbouiCOM.EditText callaza_l_et = CALLAZA_m_Edit();
            if (callaza_l_et != null)
            {
                callaza_l_et.Value = callaza_i_sOriginalValue;
            }
        }

        private SAPbouiCOM.EditText CALLAZA_m_Edit()
        {
            if (callaza_i_sboForm == null) return null;
            return callaza_i_sboForm.Items.Item(callaza_i_sItemUID).Specific as SAPbouiCOM.EditText;
        }
    }
}
