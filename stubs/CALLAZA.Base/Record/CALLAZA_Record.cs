// Stand-in for the base framework's record API (CALLAZA.Base.Record): one row of a user table
// addressed by its Code, written through the DI stand-in.
using System;
using System.Collections.Generic;

namespace CALLAZA.Base.Record
{
    /// <summary>
    /// One row of a user table ("CALLAZA_IHLA1" means "@CALLAZA_IHLA1"). Set the Code and the
    /// field values, then Update (adds the row when it does not exist) or Remove.
    /// </summary>
    public class CALLAZA_Record
    {
        private readonly SAPbobsCOM.Company callaza_i_sboCompany;
        private readonly string callaza_i_sTable;
        private string callaza_i_sCode = "";
        private string callaza_i_sName = null;
        private readonly Dictionary<string, string> callaza_i_dictValues = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public CALLAZA_Record(SAPbobsCOM.Company callaza_a_sboCompany, string callaza_a_sTableName)
        {
            callaza_i_sboCompany = callaza_a_sboCompany;
            callaza_i_sTable = callaza_a_sTableName;
        }

        /// <summary>
        /// Key of the row (Code column). Setting it forgets the values of the previous row.
        /// </summary>
        public string CALLAZA_p_Code
        {
            get { return callaza_i_sCode; }
            set
            {
                callaza_i_sCode = value ?? "";
                callaza_i_sName = null;
                callaza_i_dictValues.Clear();
            }
        }

        /// <summary>
        /// Value of a user field (U_...) to write on the next Update.
        /// </summary>
        public void CALLAZA_m_SetUserFieldAndValue(string callaza_a_sFieldName, string callaza_a_sValue)
        {
            callaza_i_dictValues[callaza_a_sFieldName] = callaza_a_sValue ?? "";
        }

        /// <summary>
        /// Writes the values: updates the row with the Code, or adds it when it does not exist.
        /// A field that is not a column of the table is an error.
        /// </summary>
        public CALLAZA_RecordResult CALLAZA_m_Update()
        {
            string callaza_l_sCode = CALLAZA_UserTable.CALLAZA_m_Code(callaza_i_sCode);
            try
            {
                if (callaza_l_sCode == "")
                {
                    return CALLAZA_RecordResult.CALLAZA_m_Error(callaza_l_sCode, "CALLAZA_Record", "No Code set for table " + callaza_i_sTable);
                }
                Dictionary<string, string> callaza_l_dictValues = new Dictionary<string, string>(callaza_i_dictValues, StringComparer.OrdinalIgnoreCase);
                List<string> callaza_l_lstMissing = CALLAZA_UserTable.CALLAZA_m_KeepExisting(callaza_i_sboCompany, callaza_i_sTable, callaza_l_dictValues);
                if (callaza_l_lstMissing.Count > 0)
                {
                    return CALLAZA_RecordResult.CALLAZA_m_Error(callaza_l_sCode, "CALLAZA_Record",
                        "Table " + callaza_i_sTable + " has no field " + string.Join(", ", callaza_l_lstMissing.ToArray()));
                }
                if (callaza_i_sName != null)
                {
                    callaza_l_dictValues["Name"] = callaza_i_sName;
                }
                if (CALLAZA_UserTable.CALLAZA_m_Exists(callaza_i_sboCompany, callaza_i_sTable, callaza_l_sCode))
                {
                    CALLAZA_UserTable.CALLAZA_m_Update(callaza_i_sboCompany, callaza_i_sTable, callaza_l_sCode, callaza_l_dictValues);
                }
                else
                {
                    CALLAZA_UserTable.CALLAZA_m_Insert(callaza_i_sboCompany, callaza_i_sTable, callaza_l_sCode, callaza_l_dictValues);
                }
                return CALLAZA_RecordResult.CALLAZA_m_Ok(callaza_l_sCode);
            }
            catch (Exception ex)
            {
                return CALLAZA_RecordResult.CALLAZA_m_Error(callaza_l_sCode, "CALLAZA_Record", ex.Message);
            }
        }

        /// <summary>
        /// Adds the row; an existing row with the Code is an error.
        /// </summary>
        public CALLAZA_RecordResult CALLAZA_m_Add()
        {
            string callaza_l_sCode = CALLAZA_UserTable.CALLAZA_m_Code(callaza_i_sCode);
            try
            {
                if (CALLAZA_UserTable.CALLAZA_m_Exists(callaza_i_sboCompany, callaza_i_sTable, callaza_l_sCode))
                {
                    return CALLAZA_RecordResult.CALLAZA_m_Error(callaza_l_sCode, "CALLAZA_Record", "Record " + callaza_l_sCode + " already exists in " + callaza_i_sTable);
                }
                return CALLAZA_m_Update();
            }
            catch (Exception ex)
            {
                return CALLAZA_RecordResult.CALLAZA_m_Error(callaza_l_sCode, "CALLAZA_Record", ex.Message);
            }
        }

        /// <summary>
        /// Deletes the row with the Code; a missing row is an error.
        /// </summary>
        public CALLAZA_RecordResult CALLAZA_m_Remove()
        {
            string callaza_l_sCode = CALLAZA_UserTable.CALLAZA_m_Code(callaza_i_sCode);
            try
            {
                if (!CALLAZA_UserTable.CALLAZA_m_Exists(callaza_i_sboCompany, callaza_i_sTable, callaza_l_sCode))
                {
                    return CALLAZA_RecordResult.CALLAZA_m_Error(callaza_l_sCode, "CALLAZA_Record", "Record " + callaza_l_sCode + " not found in " + callaza_i_sTable);
                }
                CALLAZA_UserTable.CALLAZA_m_Delete(callaza_i_sboCompany, callaza_i_sTable, callaza_l_sCode);
                return CALLAZA_RecordResult.CALLAZA_m_Ok(callaza_l_sCode);
            }
            catch (Exception ex)
            {
                return CALLAZA_RecordResult.CALLAZA_m_Error(callaza_l_sCode, "CALLAZA_Record", ex.Message);
            }
        }
    }
}
