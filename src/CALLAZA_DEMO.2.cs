/*
 * Limits how many records four forms may hold. A query stored under the name CALLAZA_DEMO returns
 * a count and a limit, and the check fails with a built message once the count reaches the limit.
 * The overloads chain down to the five-argument version, filling in bAdd = true and an empty
 * module code. The static UseDemo flag switches the whole check on or off.
 */
using System;
using System.Data.SqlClient;
using CALLAZA.Base;

namespace CALLAZA.INTRASTAT
{
	public class CALLAZA_DEMO
  {
		const string callaza_i_sFormName = "CALLAZA_DEMO";

		/// <summary>
		/// Holds the last limit message built and is not cleared when a later check passes.
		/// </summary>
		private static string callaza_i_sErrMsg = "";
		/// <summary>
		/// Defaults to true. When it is false, every CheckDemo call returns true without querying.
		/// </summary>
		private static bool callaza_i_bUseDemo = true;
		private static CALLAZA.Base.Form.CALLAZA_Form callaza_i_clsParentForm = null;

		public static bool CALLAZA_p_UseDemo
    {
      get
      {
        return callaza_i_bUseDemo;
      }
      set
      {
        callaza_i_bUseDemo = value;
      }
    }

		public static bool CALLAZA_m_CheckDemo(object callaza_a_ParentObject, CALLAZA_Bussiness callaza_a_clsBussiness)
    {
			string callaza_l_sErrorMessage = "";
			return CALLAZA_m_CheckDemo(callaza_a_ParentObject, callaza_a_clsBussiness, out callaza_l_sErrorMessage);
    }

		public static bool CALLAZA_m_CheckDemo(object callaza_a_ParentObject, CALLAZA_Bussiness callaza_a_clsBussiness, out string callaza_a_sErrorMessage)
		{
			callaza_a_sErrorMessage = "";
			return CALLAZA_m_CheckDemo(callaza_a_ParentObject, callaza_a_clsBussiness, out callaza_a_sErrorMessage, true);      
		}

		public static bool CALLAZA_m_CheckDemo(object callaza_a_ParentObject, CALLAZA_Bussiness callaza_a_clsBussiness, out string callaza_a_sErrorMessage, bool callaza_a_bAdd)
		{
			callaza_a_sErrorMessage = "";
			return CALLAZA_m_CheckDemo(callaza_a_ParentObject, callaza_a_clsBussiness, out callaza_a_sErrorMessage, callaza_a_bAdd, "");
		}
      
		public static bool CALLAZA_m_CheckDemo(object callaza_a_ParentObject, CALLAZA_Bussiness callaza_a_clsBussiness, out string callaza_a_sErrorMessage, bool callaza_a_bAdd, string callaza_a_sModulCode)
    {
      bool callaza_l_bResult = true;
      callaza_a_sErrorMessage = "";

			CALLAZA.Base.DataSupply.CALLAZA_DataSupply callaza_l_clsDataSupply = null;

      try
      {
        if (callaza_i_bUseDemo == true && callaza_a_ParentObject != null)
        {
          string callaza_l_sSelect = "";

				  // The cast throws for an object that is not a CALLAZA_Form, and the catch below
				  // rewraps that exception.
				  callaza_i_clsParentForm = (CALLAZA.Base.Form.CALLAZA_Form)callaza_a_ParentObject;
          string callaza_l_sFormType = callaza_a_ParentObject.GetType().FullName;

          // Only these four types, compared by full type name, load a query. For any other form
          // the select stays empty and the check passes.
          if (callaza_l_sFormType == "CALLAZA.INTRASTAT.CALLAZA_FDPOLU" || callaza_l_sFormType == "CALLAZA.INTRASTAT.CALLAZA_FDPOLZ" || 
                callaza_l_sFormType == "CALLAZA.INTRASTAT.CALLAZA_FDPOLCZ" || callaza_l_sFormType == "CALLAZA.INTRASTAT.CALLAZA_FZDOK")
          {
						// The file is the add-on's SQL directory plus CALLAZA_DEMO plus the SQL
						// extension, and query 1 of it is used.
						callaza_l_sSelect = callaza_a_clsBussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsParentForm.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName +
              callaza_i_clsParentForm.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 1);
          }
          if (callaza_l_sSelect != "")
          {
						callaza_l_clsDataSupply = new CALLAZA.Base.DataSupply.CALLAZA_DataSupply(callaza_i_clsParentForm.CALLAZA_p_AddOn.CALLAZA_p_SboCompany, callaza_l_sSelect);
						if (callaza_l_clsDataSupply.CALLAZA_p_Rows.Count > 0)
						{
							// The first row must carry cnt and lim as integers, because
							// Int32.Parse throws on anything else.
							int callaza_l_iPocet = Int32.Parse(callaza_l_clsDataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns["cnt"].CALLAZA_p_Value);
							int callaza_l_iMaxPocet = Int32.Parse(callaza_l_clsDataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns["lim"].CALLAZA_p_Value);
							// When not adding, one is taken off the count. With cnt 5 and lim 5 an
							// add fails (5 >= 5), while an update passes (4 < 5).
							if (callaza_a_bAdd == false)
							{
								callaza_l_iPocet--;
							}
							if (callaza_l_iPocet >= callaza_l_iMaxPocet)
							{
								callaza_l_bResult = false;
								callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsParentForm.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CheckDemo_00");

								// The msg column names a second message key, whose text is
								// appended to the general one before %par1% is replaced by the
								// limit.
								string callaza_l_sKontext = callaza_l_clsDataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns["msg"].CALLAZA_p_Value;
								callaza_i_sErrMsg += CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsParentForm.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, callaza_l_sKontext);

								callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_l_iMaxPocet.ToString());
								callaza_a_sErrorMessage = callaza_i_sErrMsg;
							}
						}
          }
        }
				return callaza_l_bResult;
      }
      catch (Exception callaza_l_clsException)
      {
        // Any failure is rethrown as a new exception carrying only the message, prefixed by
        // CheckDemo ::.
        throw (new Exception("CheckDemo :: " + callaza_l_clsException.Message));
      }
			finally
			{
				// Runs on every exit, whether returning or throwing, so the data supply is
				// released.
				if (callaza_l_clsDataSupply != null)
				{
					callaza_l_clsDataSupply.Dispose();
					callaza_l_clsDataSupply = null;
				}
			}
		}
  }
}
