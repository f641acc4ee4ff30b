// Stand-in for the base framework's message texts (CALLAZA.Base.CALLAZA_Lang): the current message
// language and the lookup of localized texts by add-on code, form (class) name and key.
//
// Messages file (plain XML, UTF-8), one per add-on and language, in the add-on's messages directory:
//   <messages directory><prefix namespace><add-on code>_<LNG>.xml      e.g. Messages/CALLAZA_IS_SK.xml
//   <messages lng="SK">
//     <msg form="CALLAZA_FDHLU" key="CALLAZA_m_TestCount_01">Text with %par1%</msg>
//     <vv form="CALLAZA_FDHLU" item="CALLAZA_CTOK" value="A">Arrivals</vv>
//     ...
//   </messages>
// <msg>: "form" is the class name the caller passes (CALLAZA_FDHLU, CALLAZA_SAPMENU, CALLAZA_Bussiness, ...),
// "key" the message key. The text is returned as written: placeholders %par1%, %par2% ... stay for
// the caller to replace. Form, business and menu messages share the file (the three Get... methods
// read the same table). The base's own texts (GetErrMsgBaseBusiness, no add-on code) are read from
// CALLAZA_BASE_<LNG>.xml in any registered messages directory.
// A missing file, form or key gives the key itself (never null), so a caller's Replace and
// MessageBox still work and the output names the missing text.
// <vv>: the valid values of a combo box of a form in file order (value and description in this
// language), read by CALLAZA_Form.CALLAZA_m_SetItemValidValuesDB(combo, form, item[, bool]).
// LNG is CALLAZA_p_MessagesLng in upper case: SK, CZ or EN.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace CALLAZA.Base
{
    public static class CALLAZA_Lang
    {
        private static readonly object callaza_i_oLock = new object();
        private static string callaza_i_sMessagesLng = "EN";
        // add-on code -> (prefix namespace, messages directory)
        private static readonly Dictionary<string, KeyValuePair<string, string>> callaza_i_dictAddOns =
            new Dictionary<string, KeyValuePair<string, string>>(StringComparer.OrdinalIgnoreCase);
        // file path -> its texts and valid values, with the time the file was written
        private static readonly Dictionary<string, CALLAZA_MessagesFile> callaza_i_dictFiles =
            new Dictionary<string, CALLAZA_MessagesFile>(StringComparer.Ordinal);

        private sealed class CALLAZA_MessagesFile
        {
            public DateTime callaza_p_dtWritten;
            // "form\nkey" -> text
            public readonly Dictionary<string, string> callaza_p_dictTexts = new Dictionary<string, string>(StringComparer.Ordinal);
            // "form\nitem" -> [value, description] in file order
            public readonly Dictionary<string, List<string[]>> callaza_p_dictValidValues = new Dictionary<string, List<string[]>>(StringComparer.Ordinal);
        }

        /// <summary>The language of the message texts (SK, CZ, EN).</summary>
        public static string CALLAZA_p_MessagesLng
        {
            get { return callaza_i_sMessagesLng; }
            set { callaza_i_sMessagesLng = string.IsNullOrEmpty(value) ? "EN" : value.Trim().ToUpperInvariant(); }
        }

        /// <summary>
        /// Makes the messages directory of an add-on (segment) known; called by the add-on's
        /// constructor.
        /// </summary>
        public static void CALLAZA_m_RegisterMessages(string callaza_a_sAddOnCode, string callaza_a_sPrefixNamespace, string callaza_a_sMessagesDirectory)
        {
            lock (callaza_i_oLock)
            {
                callaza_i_dictAddOns[callaza_a_sAddOnCode ?? ""] =
                    new KeyValuePair<string, string>(callaza_a_sPrefixNamespace ?? "", callaza_a_sMessagesDirectory ?? "");
            }
        }

        /// <summary>Path of the messages file of an add-on in the current language ("" if unknown).</summary>
        public static string CALLAZA_m_MessagesFileName(string callaza_a_sAddOnCode)
        {
            KeyValuePair<string, string> callaza_l_kv;
            lock (callaza_i_oLock)
            {
                if (!callaza_i_dictAddOns.TryGetValue(callaza_a_sAddOnCode ?? "", out callaza_l_kv))
                {
                    return "";
                }
            }
            return Path.Combine(callaza_l_kv.Value, callaza_l_kv.Key + callaza_a_sAddOnCode + "_" + CALLAZA_p_MessagesLng + ".xml");
        }

        public static string CALLAZA_m_GetErrMsgForm(string callaza_a_sAddOnCode, string callaza_a_sFormName, string callaza_a_sKey)
        {
            return CALLAZA_m_GetMsg(callaza_a_sAddOnCode, callaza_a_sFormName, callaza_a_sKey);
        }

        public static string CALLAZA_m_GetErrMsgBusiness(string callaza_a_sAddOnCode, string callaza_a_sFormName, string callaza_a_sKey)
        {
            return CALLAZA_m_GetMsg(callaza_a_sAddOnCode, callaza_a_sFormName, callaza_a_sKey);
        }

        public static string CALLAZA_m_GetErrMsgMenu(string callaza_a_sAddOnCode, string callaza_a_sFormName, string callaza_a_sKey)
        {
            return CALLAZA_m_GetMsg(callaza_a_sAddOnCode, callaza_a_sFormName, callaza_a_sKey);
        }

        /// <summary>A text of the base itself (CALLAZA_BASE_&lt;LNG&gt;.xml of a registered messages directory).</summary>
        public static string CALLAZA_m_GetErrMsgBaseBusiness(string callaza_a_sFormName, string callaza_a_sKey)
        {
            List<string> callaza_l_lstDirs = new List<string>();
            lock (callaza_i_oLock)
            {
                foreach (KeyValuePair<string, string> callaza_l_kv in callaza_i_dictAddOns.Values)
                {
                    if (!callaza_l_lstDirs.Contains(callaza_l_kv.Value)) callaza_l_lstDirs.Add(callaza_l_kv.Value);
                }
            }
            foreach (string callaza_l_sDir in callaza_l_lstDirs)
            {
                string callaza_l_sText;
                if (CALLAZA_m_TryGetText(Path.Combine(callaza_l_sDir, "CALLAZA_BASE_" + CALLAZA_p_MessagesLng + ".xml"), callaza_a_sFormName, callaza_a_sKey, out callaza_l_sText))
                {
                    return callaza_l_sText;
                }
            }
            return callaza_a_sKey ?? "";
        }

        private static string CALLAZA_m_GetMsg(string callaza_a_sAddOnCode, string callaza_a_sFormName, string callaza_a_sKey)
        {
            string callaza_l_sText;
            if (CALLAZA_m_TryGetText(CALLAZA_m_MessagesFileName(callaza_a_sAddOnCode), callaza_a_sFormName, callaza_a_sKey, out callaza_l_sText))
            {
                return callaza_l_sText;
            }
            return callaza_a_sKey ?? "";
        }

        private static bool CALLAZA_m_TryGetText(string callaza_a_sFile, string callaza_a_sFormName, string callaza_a_sKey, out string callaza_a_sText)
        {
            callaza_a_sText = null;
            if (string.IsNullOrEmpty(callaza_a_sFile) || !File.Exists(callaza_a_sFile))
            {
                return false;
            }
            Dictionary<string, string> callaza_l_dict = CALLAZA_m_LoadFile(callaza_a_sFile).callaza_p_dictTexts;
            return callaza_l_dict.TryGetValue((callaza_a_sFormName ?? "") + "\n" + (callaza_a_sKey ?? ""), out callaza_a_sText);
        }

        /// <summary>
        /// The valid values (value, description) that the add-on's messages file lists for an item
        /// of a form; empty when there are none.
        /// </summary>
        public static List<string[]> CALLAZA_m_GetValidValues(string callaza_a_sAddOnCode, string callaza_a_sFormName, string callaza_a_sItemUID)
        {
            List<string[]> callaza_l_lst = new List<string[]>();
            string callaza_l_sFile = CALLAZA_m_MessagesFileName(callaza_a_sAddOnCode);
            if (string.IsNullOrEmpty(callaza_l_sFile) || !File.Exists(callaza_l_sFile))
            {
                return callaza_l_lst;
            }
            List<string[]> callaza_l_lstFile;
            if (CALLAZA_m_LoadFile(callaza_l_sFile).callaza_p_dictValidValues.TryGetValue((callaza_a_sFormName ?? "") + "\n" + (callaza_a_sItemUID ?? ""), out callaza_l_lstFile))
            {
                foreach (string[] callaza_l_a in callaza_l_lstFile) callaza_l_lst.Add(new string[] { callaza_l_a[0], callaza_l_a[1] });
            }
            return callaza_l_lst;
        }

        private static CALLAZA_MessagesFile CALLAZA_m_LoadFile(string callaza_a_sFile)
        {
            DateTime callaza_l_dtWritten = File.GetLastWriteTimeUtc(callaza_a_sFile);
            lock (callaza_i_oLock)
            {
                CALLAZA_MessagesFile callaza_l_file;
                if (callaza_i_dictFiles.TryGetValue(callaza_a_sFile, out callaza_l_file) && callaza_l_file.callaza_p_dtWritten == callaza_l_dtWritten)
                {
                    return callaza_l_file;
                }
                callaza_l_file = new CALLAZA_MessagesFile();
                callaza_l_file.callaza_p_dtWritten = callaza_l_dtWritten;
                XmlDocument callaza_l_doc = new XmlDocument();
                callaza_l_doc.Load(callaza_a_sFile);
                foreach (XmlNode callaza_l_node in callaza_l_doc.SelectNodes("/messages/msg"))
                {
                    XmlElement callaza_l_el = (XmlElement)callaza_l_node;
                    callaza_l_file.callaza_p_dictTexts[callaza_l_el.GetAttribute("form") + "\n" + callaza_l_el.GetAttribute("key")] = callaza_l_el.InnerText;
                }
                foreach (XmlNode callaza_l_node in callaza_l_doc.SelectNodes("/messages/vv"))
                {
                    XmlElement callaza_l_el = (XmlElement)callaza_l_node;
                    string callaza_l_sKey = callaza_l_el.GetAttribute("form") + "\n" + callaza_l_el.GetAttribute("item");
                    List<string[]> callaza_l_lst;
                    if (!callaza_l_file.callaza_p_dictValidValues.TryGetValue(callaza_l_sKey, out callaza_l_lst))
                    {
                        callaza_l_lst = new List<string[]>();
                        callaza_l_file.callaza_p_dictValidValues[callaza_l_sKey] = callaza_l_lst;
                    }
                    callaza_l_lst.Add(new string[] { callaza_l_el.GetAttribute("value"), callaza_l_el.InnerText });
                }
                callaza_i_dictFiles[callaza_a_sFile] = callaza_l_file;
                return callaza_l_file;
            }
        }
    }
}
