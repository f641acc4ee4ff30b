// Stand-in for the base framework's company-structure test (used by CALLAZA_AddOn.CALLAZA_m_TestCompany):
// creates the user tables and user fields that a segment's company description lists, through the
// DI stand-in (Company.UserTableExists/AddUserTable/UserFieldExists/AddUserField). The description
// format is given at CALLAZA_AddOn.CALLAZA_m_TestCompany.
using System;
using System.Data;
using System.Globalization;

namespace CALLAZA.Base.AddOn
{
    internal static class CALLAZA_CompanyStructure
    {
        /// <summary>
        /// Creates what is missing; true when every listed table and field exists afterwards. A
        /// failed creation is shown in the status bar and makes the result false.
        /// </summary>
        public static bool CALLAZA_m_Create(SAPbobsCOM.Company callaza_a_sboCompany, DataSet callaza_a_dsCompany, SAPbouiCOM.Application callaza_a_sboApplication)
        {
            if (callaza_a_sboCompany == null || callaza_a_dsCompany == null)
            {
                return false;
            }
            bool callaza_l_bOK = true;
            int callaza_l_iTables = 0, callaza_l_iFields = 0;

            if (callaza_a_dsCompany.Tables.Contains("table"))
            {
                foreach (DataRow callaza_l_dr in callaza_a_dsCompany.Tables["table"].Rows)
                {
                    string callaza_l_sName = CALLAZA_m_Text(callaza_l_dr, "name");
                    if (callaza_l_sName == "") continue;
                    try
                    {
                        if (!callaza_a_sboCompany.UserTableExists(callaza_l_sName))
                        {
                            callaza_a_sboCompany.AddUserTable(callaza_l_sName, CALLAZA_m_Text(callaza_l_dr, "description"));
                            callaza_l_iTables++;
                        }
                        callaza_l_bOK &= callaza_a_sboCompany.UserTableExists(callaza_l_sName);
                    }
                    catch (Exception ex)
                    {
                        callaza_l_bOK = false;
                        CALLAZA_m_Report(callaza_a_sboApplication, "User table " + callaza_l_sName + ": " + ex.Message);
                    }
                }
            }

            if (callaza_a_dsCompany.Tables.Contains("field"))
            {
                foreach (DataRow callaza_l_dr in callaza_a_dsCompany.Tables["field"].Rows)
                {
                    string callaza_l_sTable = CALLAZA_m_Text(callaza_l_dr, "table");
                    string callaza_l_sName = CALLAZA_m_Text(callaza_l_dr, "name");
                    if (callaza_l_sTable == "" || callaza_l_sName == "") continue;
                    try
                    {
                        if (!callaza_a_sboCompany.UserFieldExists(callaza_l_sTable, callaza_l_sName))
                        {
                            int callaza_l_iSize;
                            int.TryParse(CALLAZA_m_Text(callaza_l_dr, "size"), NumberStyles.Integer, CultureInfo.InvariantCulture, out callaza_l_iSize);
                            string callaza_l_sType = CALLAZA_m_Text(callaza_l_dr, "type");
                            callaza_a_sboCompany.AddUserField(callaza_l_sTable, callaza_l_sName, callaza_l_sType == "" ? "alpha" : callaza_l_sType,
                                callaza_l_iSize, CALLAZA_m_Text(callaza_l_dr, "description"));
                            callaza_l_iFields++;
                        }
                        callaza_l_bOK &= callaza_a_sboCompany.UserFieldExists(callaza_l_sTable, callaza_l_sName);
                    }
                    catch (Exception ex)
                    {
                        callaza_l_bOK = false;
                        CALLAZA_m_Report(callaza_a_sboApplication, "User field " + callaza_l_sTable + "." + callaza_l_sName + ": " + ex.Message);
                    }
                }
            }

            // <row table="CALLAZA_X" Code="…" U_CALLAZA_F="…"/>: a row the segment needs (its settings
            // row), inserted when the table has no row yet
            if (callaza_l_bOK && callaza_a_dsCompany.Tables.Contains("row"))
            {
                foreach (DataRow callaza_l_dr in callaza_a_dsCompany.Tables["row"].Rows)
                {
                    string callaza_l_sTable = CALLAZA.Base.DataProvider.CALLAZA_DbCommand.CALLAZA_m_QuoteName(
                        CALLAZA.Base.DataProvider.CALLAZA_DbCommand.CALLAZA_m_UserTableName(CALLAZA_m_Text(callaza_l_dr, "table")));
                    try
                    {
                        if (CALLAZA.Base.DataProvider.CALLAZA_DbCommand.CALLAZA_m_Execute(callaza_a_sboCompany, "SELECT COUNT(*) FROM " + callaza_l_sTable)
                            .Fields.Item(0).Value.ToString() != "0")
                        {
                            continue;
                        }
                        var callaza_l_lstColumns = new System.Collections.Generic.List<string>();
                        var callaza_l_lstValues = new System.Collections.Generic.List<object>();
                        foreach (DataColumn callaza_l_dc in callaza_l_dr.Table.Columns)
                        {
                            if (callaza_l_dc.ColumnName == "table" || callaza_l_dr.IsNull(callaza_l_dc)) continue;
                            callaza_l_lstColumns.Add(CALLAZA.Base.DataProvider.CALLAZA_DbCommand.CALLAZA_m_ColumnName(callaza_l_dc.ColumnName));
                            callaza_l_lstValues.Add(callaza_l_dr[callaza_l_dc].ToString());
                        }
                        string callaza_l_sParameters = "";
                        for (int i = 0; i < callaza_l_lstValues.Count; i++) callaza_l_sParameters += (i > 0 ? ", " : "") + "@p" + i.ToString(CultureInfo.InvariantCulture);
                        CALLAZA.Base.DataProvider.CALLAZA_DbCommand.CALLAZA_m_Execute(callaza_a_sboCompany, "INSERT INTO " + callaza_l_sTable
                            + " (" + string.Join(", ", callaza_l_lstColumns) + ") VALUES (" + callaza_l_sParameters + ")", callaza_l_lstValues.ToArray());
                    }
                    catch (Exception ex)
                    {
                        callaza_l_bOK = false;
                        CALLAZA_m_Report(callaza_a_sboApplication, "Row of " + callaza_l_sTable + ": " + ex.Message);
                    }
                }
            }

            if (callaza_l_iTables + callaza_l_iFields > 0 && callaza_a_sboApplication != null)
            {
                callaza_a_sboApplication.StatusBar.SetText("Company structure: " + callaza_l_iTables.ToString(CultureInfo.InvariantCulture) + " user tables and "
                    + callaza_l_iFields.ToString(CultureInfo.InvariantCulture) + " user fields created.",
                    SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_Success);
            }
            return callaza_l_bOK;
        }

        private static string CALLAZA_m_Text(DataRow callaza_a_dr, string callaza_a_sColumn)
        {
            if (!callaza_a_dr.Table.Columns.Contains(callaza_a_sColumn) || callaza_a_dr.IsNull(callaza_a_sColumn))
            {
                return "";
            }
            return callaza_a_dr[callaza_a_sColumn].ToString().Trim();
        }

        private static void CALLAZA_m_Report(SAPbouiCOM.Application callaza_a_sboApplication, string callaza_a_sText)
        {
            if (callaza_a_sboApplication != null)
            {
                callaza_a_sboApplication.StatusBar.SetText(callaza_a_sText, SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_Error);
            }
        }
    }
}
