// Stand-in for the base framework's upgrade/import log writer (CALLAZA.Base.UpgradeLog): appends
// time-stamped lines to an open log (the code-list import's log file).
using System;
using System.Globalization;
using System.IO;

namespace CALLAZA.Base.UpgradeLog
{
    public static class CALLAZA_UpgradeLog
    {
        /// <summary>
        /// Writes the text to the log, each line after "yyyy-MM-dd HH:mm:ss [add-on code] ", and
        /// flushes. A null log writes nothing.
        /// </summary>
        public static void CALLAZA_m_WriteLog(StreamWriter callaza_a_swLog, CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sText)
        {
            if (callaza_a_swLog == null)
            {
                return;
            }
            string callaza_l_sPrefix = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)
                + (callaza_a_clsAddOn == null ? "" : " [" + callaza_a_clsAddOn.CALLAZA_p_AddOnCode + "]") + " ";
            string callaza_l_sText = (callaza_a_sText ?? "").Replace("\r\n", "\n");
            foreach (string callaza_l_sLine in callaza_l_sText.Split('\n'))
            {
                callaza_a_swLog.WriteLine(callaza_l_sLine.Length == 0 ? "" : callaza_l_sPrefix + callaza_l_sLine);
            }
            callaza_a_swLog.Flush();
        }
    }
}
