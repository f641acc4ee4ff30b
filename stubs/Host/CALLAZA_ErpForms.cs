// Stands in for the ERP client plus the main add-on (the start): the client's own forms and menus
// that the host knows by number, with the business-object type of each form (the type that its
// form-data events carry) and the titles it shows. Their items and the client's work on them are in
// CALLAZA_ErpClient.cs and the form files of ErpForms; a type known here without a form file opens
// empty.
using System.Collections.Generic;

namespace CALLAZA.Host
{
    internal static class CALLAZA_ErpForms
    {
        /// <summary>Form type -> (object type, title).</summary>
        private static readonly Dictionary<string, KeyValuePair<string, string>> callaza_i_dictForms = new Dictionary<string, KeyValuePair<string, string>>
        {
            { "133", new KeyValuePair<string, string>("13", "A/R Invoice") },
            { "139", new KeyValuePair<string, string>("17", "Sales Order") },
            { "140", new KeyValuePair<string, string>("15", "Delivery") },
            { "141", new KeyValuePair<string, string>("18", "A/P Invoice") },
            { "142", new KeyValuePair<string, string>("22", "Purchase Order") },
            { "143", new KeyValuePair<string, string>("20", "Goods Receipt PO") },
            { "149", new KeyValuePair<string, string>("23", "Sales Quotation") },
            { "179", new KeyValuePair<string, string>("14", "A/R Credit Memo") },
            { "180", new KeyValuePair<string, string>("16", "Returns") },
            { "181", new KeyValuePair<string, string>("19", "A/P Credit Memo") },
            { "182", new KeyValuePair<string, string>("21", "Goods Return") },
            { "60091", new KeyValuePair<string, string>("13", "A/R Reserve Invoice") },
            { "60092", new KeyValuePair<string, string>("18", "A/P Reserve Invoice") },
            { "134", new KeyValuePair<string, string>("2", "Business Partner Master Data") },
            { "150", new KeyValuePair<string, string>("4", "Item Master Data") },
            { "1473000075", new KeyValuePair<string, string>("4", "Item Data") },
            { "866", new KeyValuePair<string, string>("", "Exchange Rates") },
        };

        /// <summary>Menu uid -> what the client opens for it.</summary>
        private static readonly Dictionary<string, string> callaza_i_dictMenus = new Dictionary<string, string>
        {
            { "3333", "Exchange Rates" },
        };

        /// <summary>The business-object type of a form type ("" when none or unknown).</summary>
        public static string CALLAZA_m_ObjectType(string callaza_a_sFormType)
        {
            KeyValuePair<string, string> callaza_l_kv;
            return callaza_i_dictForms.TryGetValue(callaza_a_sFormType ?? "", out callaza_l_kv) ? callaza_l_kv.Key : "";
        }

        /// <summary>The title of a form type (a plain "Form N" for a type the host does not know).</summary>
        public static string CALLAZA_m_Title(string callaza_a_sFormType)
        {
            KeyValuePair<string, string> callaza_l_kv;
            return callaza_i_dictForms.TryGetValue(callaza_a_sFormType ?? "", out callaza_l_kv) ? callaza_l_kv.Value : "Form " + callaza_a_sFormType;
        }

        /// <summary>What a client menu opens ("" when the host does not know it).</summary>
        public static string CALLAZA_m_MenuName(string callaza_a_sMenuUID)
        {
            string callaza_l_s;
            return callaza_i_dictMenus.TryGetValue(callaza_a_sMenuUID ?? "", out callaza_l_s) ? callaza_l_s : "";
        }
    }
}
