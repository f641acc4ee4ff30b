// Stand-in for the base framework's record API (CALLAZA.Base.Record): how a form writes its record
// (a form's CALLAZA_p_FormDataProcess). Values come from the form's items: item "CALLAZA_EMENO"
// goes to field U_CALLAZA_MENO of the table (prefix namespace + the item id after its last '_'
// without the type letter, '@' dropped); items that hold no value (labels, buttons), items named
// in mixed case (the form's own, e.g. the branch filter CALLAZA_HPob/CALLAZA_EPob, whose field the
// code hands in as an additive value) or no column of the table are left out. The primary-key
// item (id ending in '@') holds the record key; the row's Code is that key padded to 8 characters
// with zeros.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using CALLAZA.Base.Form;

namespace CALLAZA.Base.Record
{
    /// <summary>
    /// Record operations of one form on its user tables.
    /// </summary>
    public class CALLAZA_FormDataProcess
    {
        private readonly CALLAZA_Form callaza_i_clsForm;
        private bool callaza_i_bRecordOnlyEstablished = false;
        private string callaza_i_sEstablishedTable = "";
        private string callaza_i_sEstablishedKey = "";

        public CALLAZA_FormDataProcess(CALLAZA_Form callaza_a_clsForm)
        {
            callaza_i_clsForm = callaza_a_clsForm;
        }

        /// <summary>
        /// True after RecordEstablish created a row that no RecordUpdate has filled yet.
        /// </summary>
        public bool CALLAZA_p_RecordOnlyEstablished
        {
            get { return callaza_i_bRecordOnlyEstablished; }
        }

        private SAPbobsCOM.Company CALLAZA_p_Company
        {
            get { return callaza_i_clsForm.CALLAZA_p_SboCompany; }
        }

        private string CALLAZA_p_PrefixNamespace
        {
            get
            {
                string callaza_l_s = callaza_i_clsForm.CALLAZA_p_AddOn == null ? null : callaza_i_clsForm.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace;
                return string.IsNullOrEmpty(callaza_l_s) ? "CALLAZA_" : callaza_l_s;
            }
        }

        #region Field names

        /// <summary>
        /// Field of an item: "CALLAZA_EMENO" gives "U_CALLAZA_MENO", "CALLAZA_EOKO@" gives
        /// "U_CALLAZA_OKO". The code names an item after its field as the field is named, in upper
        /// case; an item named in mixed case ("CALLAZA_HPob", "CALLAZA_EPob") names no field: the
        /// code writes its value itself, as an additive value. "" for items without that form.
        /// </summary>
        public string CALLAZA_m_FieldOfItem(string callaza_a_sItemUID)
        {
            string callaza_l_sUID = callaza_a_sItemUID ?? "";
            int callaza_l_i = callaza_l_sUID.LastIndexOf('_');
            if (callaza_l_i < 0 || callaza_l_i + 2 > callaza_l_sUID.Length)
            {
                return "";
            }
            string callaza_l_sRest = callaza_l_sUID.Substring(callaza_l_i + 2).Replace("@", "");
            if (callaza_l_sRest == "" || callaza_l_sRest != callaza_l_sRest.ToUpperInvariant())
            {
                return "";
            }
            return "U_" + CALLAZA_p_PrefixNamespace + callaza_l_sRest;
        }

        private bool CALLAZA_m_IsPrimaryKeyItem(CALLAZA_Item callaza_a_clsItem)
        {
            return callaza_a_clsItem != null && (callaza_a_clsItem.CALLAZA_p_ItemUID ?? "").EndsWith("@");
        }

        private string CALLAZA_m_PrimaryKeyField()
        {
            CALLAZA_Item callaza_l_clsItem = null;
            try
            {
                callaza_l_clsItem = callaza_i_clsForm.CALLAZA_p_PrimaryKeyItem;
            }
            catch
            {
                callaza_l_clsItem = null;
            }
            return callaza_l_clsItem == null ? "" : CALLAZA_m_FieldOfItem(callaza_l_clsItem.CALLAZA_p_ItemUID);
        }

        /// <summary>
        /// Field values of the items and of the additive values meant for the table. Items that
        /// are no column are left out; an additive value whose field is no column is an error.
        /// </summary>
        private Dictionary<string, string> CALLAZA_m_CollectValues(string callaza_a_sTable, CALLAZA_Items callaza_a_clsItems, CALLAZA_AdditiveValues callaza_a_clsAdditive, bool callaza_a_bWithKey, out string callaza_a_sError)
        {
            callaza_a_sError = "";
            List<string> callaza_l_lstNames = new List<string>();
            if (callaza_a_clsAdditive != null)
            {
                foreach (CALLAZA_AdditiveValue callaza_l_val in callaza_a_clsAdditive.CALLAZA_m_ForTable(callaza_a_sTable))
                {
                    callaza_l_lstNames.Add(callaza_l_val.CALLAZA_p_Field);
                }
            }
            Dictionary<string, string> callaza_l_dictColumns = CALLAZA_UserTable.CALLAZA_m_Columns(CALLAZA_p_Company, callaza_a_sTable, callaza_l_lstNames);
            Dictionary<string, string> callaza_l_dictValues = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            if (callaza_a_clsItems != null)
            {
                foreach (CALLAZA_Item callaza_l_clsItem in callaza_a_clsItems)
                {
                    if (!callaza_l_clsItem.CALLAZA_p_HasValue || (!callaza_a_bWithKey && CALLAZA_m_IsPrimaryKeyItem(callaza_l_clsItem)))
                    {
                        continue;
                    }
                    string callaza_l_sField = CALLAZA_m_FieldOfItem(callaza_l_clsItem.CALLAZA_p_ItemUID);
                    if (callaza_l_sField == "" || !callaza_l_dictColumns.ContainsKey(callaza_l_sField))
                    {
                        continue;
                    }
                    callaza_l_dictValues[callaza_l_sField] = callaza_l_clsItem.CALLAZA_p_ValueConverted ?? "";
                }
            }

            if (callaza_a_clsAdditive != null)
            {
                List<string> callaza_l_lstMissing = new List<string>();
                foreach (CALLAZA_AdditiveValue callaza_l_val in callaza_a_clsAdditive.CALLAZA_m_ForTable(callaza_a_sTable))
                {
                    if (!callaza_l_dictColumns.ContainsKey(callaza_l_val.CALLAZA_p_Field))
                    {
                        callaza_l_lstMissing.Add(callaza_l_val.CALLAZA_p_Field);
                        continue;
                    }
                    callaza_l_dictValues[callaza_l_val.CALLAZA_p_Field] = callaza_l_val.CALLAZA_p_Value;
                }
                if (callaza_l_lstMissing.Count > 0)
                {
                    callaza_a_sError = "Table " + callaza_a_sTable + " has no field " + string.Join(", ", callaza_l_lstMissing.ToArray());
                }
            }
            return callaza_l_dictValues;
        }

        #endregion

        #region Establish / Insert

        /// <summary>
        /// Creates a new row with the next free key and returns the key.
        /// </summary>
        public CALLAZA_RecordResult CALLAZA_m_RecordEstablish(string callaza_a_sTableName, ref string callaza_a_sPrimaryKeyValue)
        {
            return CALLAZA_m_RecordEstablish(callaza_a_sTableName, ref callaza_a_sPrimaryKeyValue, null, null);
        }

        /// <summary>
        /// Creates a new row with the next free key (Code = key padded to 8, Name = Code, the key
        /// field of the primary-key item = key) and the given item and additive values. The row
        /// counts as only established until a RecordUpdate fills it.
        /// </summary>
        public CALLAZA_RecordResult CALLAZA_m_RecordEstablish(string callaza_a_sTableName, ref string callaza_a_sPrimaryKeyValue, CALLAZA_Items callaza_a_clsItems, CALLAZA_AdditiveValues callaza_a_clsAdditiveValues)
        {
            CALLAZA_RecordResult callaza_l_res = CALLAZA_m_Create(callaza_a_sTableName, ref callaza_a_sPrimaryKeyValue, callaza_a_clsItems, callaza_a_clsAdditiveValues);
            if (!callaza_l_res.CALLAZA_p_IsError)
            {
                callaza_i_bRecordOnlyEstablished = true;
                callaza_i_sEstablishedTable = callaza_a_sTableName;
                callaza_i_sEstablishedKey = callaza_a_sPrimaryKeyValue;
            }
            return callaza_l_res;
        }

        /// <summary>
        /// Adds a new row with the next free key and the values of the items and additive values;
        /// returns the key.
        /// </summary>
        public CALLAZA_RecordResult CALLAZA_m_RecordInsert(string callaza_a_sTableName, ref string callaza_a_sPrimaryKeyValue, CALLAZA_Items callaza_a_clsItems, CALLAZA_AdditiveValues callaza_a_clsAdditiveValues)
        {
            return CALLAZA_m_Create(callaza_a_sTableName, ref callaza_a_sPrimaryKeyValue, callaza_a_clsItems, callaza_a_clsAdditiveValues);
        }

        private CALLAZA_RecordResult CALLAZA_m_Create(string callaza_a_sTableName, ref string callaza_a_sPrimaryKeyValue, CALLAZA_Items callaza_a_clsItems, CALLAZA_AdditiveValues callaza_a_clsAdditiveValues)
        {
            string callaza_l_sKey = "";
            try
            {
                string callaza_l_sError;
                Dictionary<string, string> callaza_l_dictValues = CALLAZA_m_CollectValues(callaza_a_sTableName, callaza_a_clsItems, callaza_a_clsAdditiveValues, false, out callaza_l_sError);
                if (callaza_l_sError != "")
                {
                    return CALLAZA_RecordResult.CALLAZA_m_Error("", "CALLAZA_FormDataProcess", callaza_l_sError);
                }

                long callaza_l_lKey = CALLAZA_UserTable.CALLAZA_m_NextKey(CALLAZA_p_Company, callaza_a_sTableName);
                callaza_l_sKey = callaza_l_lKey.ToString(System.Globalization.CultureInfo.InvariantCulture);

                string callaza_l_sKeyField = CALLAZA_m_PrimaryKeyField();
                Dictionary<string, string> callaza_l_dictColumns = CALLAZA_UserTable.CALLAZA_m_Columns(CALLAZA_p_Company, callaza_a_sTableName);
                if (callaza_l_sKeyField != "" && callaza_l_dictColumns.ContainsKey(callaza_l_sKeyField))
                {
                    callaza_l_dictValues[callaza_l_sKeyField] = callaza_l_sKey;
                }

                CALLAZA_UserTable.CALLAZA_m_Insert(CALLAZA_p_Company, callaza_a_sTableName, callaza_l_sKey, callaza_l_dictValues);
                callaza_a_sPrimaryKeyValue = callaza_l_sKey;
                return CALLAZA_RecordResult.CALLAZA_m_Ok(CALLAZA_UserTable.CALLAZA_m_Code(callaza_l_sKey));
            }
            catch (Exception ex)
            {
                return CALLAZA_RecordResult.CALLAZA_m_Error(callaza_l_sKey, "CALLAZA_FormDataProcess", ex.Message);
            }
        }

        #endregion

        #region Update / Delete

        /// <summary>
        /// Writes the values of the items and of the additive values for this table to the row
        /// with the key. A missing row is an error.
        /// </summary>
        public CALLAZA_RecordResult CALLAZA_m_RecordUpdate(string callaza_a_sTableName, string callaza_a_sPrimaryKeyValue, CALLAZA_Items callaza_a_clsItems, CALLAZA_AdditiveValues callaza_a_clsAdditiveValues)
        {
            string callaza_l_sCode = CALLAZA_UserTable.CALLAZA_m_Code(callaza_a_sPrimaryKeyValue);
            try
            {
                if (callaza_l_sCode == "")
                {
                    return CALLAZA_RecordResult.CALLAZA_m_Error(callaza_l_sCode, "CALLAZA_FormDataProcess", "No record key for table " + callaza_a_sTableName);
                }
                if (!CALLAZA_UserTable.CALLAZA_m_Exists(CALLAZA_p_Company, callaza_a_sTableName, callaza_l_sCode))
                {
                    return CALLAZA_RecordResult.CALLAZA_m_Error(callaza_l_sCode, "CALLAZA_FormDataProcess", "Record " + callaza_l_sCode + " not found in " + callaza_a_sTableName);
                }
                string callaza_l_sError;
                Dictionary<string, string> callaza_l_dictValues = CALLAZA_m_CollectValues(callaza_a_sTableName, callaza_a_clsItems, callaza_a_clsAdditiveValues, false, out callaza_l_sError);
                if (callaza_l_sError != "")
                {
                    return CALLAZA_RecordResult.CALLAZA_m_Error(callaza_l_sCode, "CALLAZA_FormDataProcess", callaza_l_sError);
                }
                CALLAZA_UserTable.CALLAZA_m_Update(CALLAZA_p_Company, callaza_a_sTableName, callaza_l_sCode, callaza_l_dictValues);

                if (callaza_i_bRecordOnlyEstablished
                    && string.Equals(CALLAZA_AdditiveValues.CALLAZA_m_PlainTableName(callaza_i_sEstablishedTable), CALLAZA_AdditiveValues.CALLAZA_m_PlainTableName(callaza_a_sTableName), StringComparison.OrdinalIgnoreCase)
                    && CALLAZA_UserTable.CALLAZA_m_Code(callaza_i_sEstablishedKey) == callaza_l_sCode)
                {
                    callaza_i_bRecordOnlyEstablished = false;
                }
                CALLAZA_RecordResult callaza_l_res = CALLAZA_RecordResult.CALLAZA_m_Ok(callaza_l_sCode);
                callaza_l_res.CALLAZA_p_RowsAffected = 1;
                return callaza_l_res;
            }
            catch (Exception ex)
            {
                return CALLAZA_RecordResult.CALLAZA_m_Error(callaza_l_sCode, "CALLAZA_FormDataProcess", ex.Message);
            }
        }

        /// <summary>
        /// Deletes the row with the key. A missing row is an error.
        /// </summary>
        public CALLAZA_RecordResult CALLAZA_m_RecordDelete(string callaza_a_sTableName, string callaza_a_sPrimaryKeyValue)
        {
            string callaza_l_sCode = CALLAZA_UserTable.CALLAZA_m_Code(callaza_a_sPrimaryKeyValue);
            try
            {
                if (!CALLAZA_UserTable.CALLAZA_m_Exists(CALLAZA_p_Company, callaza_a_sTableName, callaza_l_sCode))
                {
                    return CALLAZA_RecordResult.CALLAZA_m_Error(callaza_l_sCode, "CALLAZA_FormDataProcess", "Record " + callaza_l_sCode + " not found in " + callaza_a_sTableName);
                }
                CALLAZA_UserTable.CALLAZA_m_Delete(CALLAZA_p_Company, callaza_a_sTableName, callaza_l_sCode);
                if (CALLAZA_UserTable.CALLAZA_m_Code(callaza_i_sEstablishedKey) == callaza_l_sCode)
                {
                    callaza_i_bRecordOnlyEstablished = false;
                }
                CALLAZA_RecordResult callaza_l_res = CALLAZA_RecordResult.CALLAZA_m_Ok(callaza_l_sCode);
                callaza_l_res.CALLAZA_p_RowsAffected = 1;
                return callaza_l_res;
            }
            catch (Exception ex)
            {
                return CALLAZA_RecordResult.CALLAZA_m_Error(callaza_l_sCode, "CALLAZA_FormDataProcess", ex.Message);
            }
        }

        #endregion

        #region Mandatory items

        /// <summary>
        /// Checks the form's mandatory items: each one without a value adds its
        /// CALLAZA_p_MandatoryErrMsg as a line of the message. True when all are filled.
        /// </summary>
        public bool CALLAZA_m_TestMandatoryItems(ref string callaza_a_sErrMsg)
        {
            StringBuilder callaza_l_sb = new StringBuilder();
            if (callaza_i_clsForm.CALLAZA_p_Items != null)
            {
                foreach (CALLAZA_Item callaza_l_clsItem in callaza_i_clsForm.CALLAZA_p_Items)
                {
                    if (!callaza_l_clsItem.CALLAZA_p_Mandatory)
                    {
                        continue;
                    }
                    string callaza_l_sValue = callaza_l_clsItem.CALLAZA_p_ValueConverted ?? "";
                    if (callaza_l_sValue.Trim() == "")
                    {
                        if (callaza_l_sb.Length > 0) callaza_l_sb.Append("\r\n");
                        string callaza_l_sMsg = callaza_l_clsItem.CALLAZA_p_MandatoryErrMsg;
                        callaza_l_sb.Append(string.IsNullOrEmpty(callaza_l_sMsg) ? callaza_l_clsItem.CALLAZA_p_ItemUID : callaza_l_sMsg);
                    }
                }
            }
            callaza_a_sErrMsg = callaza_l_sb.ToString();
            return callaza_l_sb.Length == 0;
        }

        #endregion
    }
}
