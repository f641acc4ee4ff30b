/*
 * Loads a count query from the parent form's SQL source, fills in the add-on's namespace and table
 * prefix, reads the first value as a number and then steps that number upward. The error message
 * is set to empty, and the result stays true whenever the method completes.
 */
using System;
using System.Windows.Forms;
using System.Data.SqlClient;
using CALLAZA.Base;
using CALLAZA.Base.Form;

namespace CALLAZA.INTRASTAT
{
	public class CALLAZA_DBEXEC
	{
		/// <summary>
		/// Both fields are overwritten on every call of CALLAZA_m_ExecBatch, so they hold the
		/// add-on and form of the latest call.
		/// </summary>
		private static CALLAZA_AddOn callaza_i_clsAddOn;
		private static CALLAZA_Form callaza_i_clsParentForm;

		public static bool CALLAZA_m_ExecBatch(CALLAZA_AddOn callaza_a_clsAddOn, CALLAZA_Form callaza_a_ParentObject, out string callaza_a_sErrorMessage)
		{
			bool callaza_l_bResult = true;
			callaza_a_sErrorMessage = "";
			
			callaza_i_clsAddOn = callaza_a_clsAddOn;
			callaza_i_clsParentForm = callaza_a_ParentObject;
		
			string callaza_l_sSql = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsParentForm.CALLAZA_p_SqlSourceFileName, 100);
			if (callaza_l_sSql != "")
			{
		    // callaza_parameter0 takes PrefixNamespace2 when it is not empty, otherwise
		    // PrefixNamespace. callaza_parameter1 takes the add-on code when TablePrefix is 2,
		    // otherwise the add-on prefix.
		    callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter0", callaza_a_clsAddOn.CALLAZA_p_PrefixNamespace2 != "" ? callaza_a_clsAddOn.CALLAZA_p_PrefixNamespace2 : callaza_a_clsAddOn.CALLAZA_p_PrefixNamespace);		
			  callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter1", callaza_a_clsAddOn.CALLAZA_p_TablePrefix == 2 ? callaza_a_clsAddOn.CALLAZA_p_AddOnCode : callaza_a_clsAddOn.CALLAZA_p_AddOnPrefix);		
			  string callaza_l_sRecordCount = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSql);
			  // An empty first value counts as 0 and is not parsed.
			  int callaza_l_iRecordCount = callaza_l_sRecordCount == "" ? 0 : callaza_i_clsParentForm.CALLAZA_m_ParseInt(callaza_l_sRecordCount);
        int callaza_l_iStep = 0;
        int callaza_l_iNext = callaza_l_iStep + 1;
			  // Each check raises a count equal to the current step by one. A count of 0 becomes 1
			  // here and then 2 at the next check, 1 becomes 2, and any other count stays as read.
			  if ((callaza_l_bResult == true) && (callaza_l_iRecordCount == callaza_l_iStep))
			  {
				  callaza_l_iRecordCount = callaza_l_iNext;
			  }
        callaza_l_iStep += 1; callaza_l_iNext += 1;
			  if ((callaza_l_bResult == true) && (callaza_l_iRecordCount == callaza_l_iStep))
			  {
				  callaza_l_iRecordCount = callaza_l_iNext;
			  }
        callaza_l_iStep += 1; callaza_l_iNext += 1;
			}
			return callaza_l_bResult;
		}
	}
}
