/*
 * Reads a SQL select from the parent form's SQL source file, fills its two placeholders from the
 * add-on settings and reads the first value it returns as a version number. It then steps that
 * version through a chain of numbered checks. The add-on and parent form passed in are stored in
 * static fields, so each call replaces the ones set by the previous call. The method returns true
 * and an empty error message unless a call inside it throws.
 */
using System;
using CALLAZA.Base;
using CALLAZA.Base.Application;
using CALLAZA.Base.Form;
using sapb1;


namespace CALLAZA.INTRASTAT
{
	/// <summary>
	/// Static Class - CALLAZA_DBEXEC
	/// </summary>
	public partial class CALLAZA_DBEXEC
	{
		#region Static constructors

        /// <summary>
        /// Static constructor - CALLAZA_DBEXEC
        /// </summary>
        static CALLAZA_DBEXEC()
        {
        }

		#endregion Static constructors

		#region Methods

		/// <summary>
		/// CALLAZA_m_ExecBatch
		/// </summary>
		/// <returns>bool</returns>
		public static bool CALLAZA_m_ExecBatch(CALLAZA_AddOn callaza_a_clsAddOn, CALLAZA_Form callaza_a_ParentObject, out string callaza_a_sErrorMessage)
		{
			bool bRetValue = true;
            callaza_a_sErrorMessage = "";
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            callaza_i_clsParentForm = callaza_a_ParentObject;

            #region Read SqlSource

			// An empty select skips the placeholder and version steps.
			string sSelect = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsParentForm.CALLAZA_p_SqlSourceFileName, 100);
			if(sSelect != "")
            {
                // callaza_parameter0 takes CALLAZA_p_PrefixNamespace2 when it is set, else
                // CALLAZA_p_PrefixNamespace. callaza_parameter1 takes the add-on code when
                // CALLAZA_p_TablePrefix is 2, else the add-on prefix.
                sSelect = sSelect.Replace("callaza_parameter0", (callaza_a_clsAddOn.CALLAZA_p_PrefixNamespace2 != "" ? callaza_a_clsAddOn.CALLAZA_p_PrefixNamespace2 : callaza_a_clsAddOn.CALLAZA_p_PrefixNamespace));
                sSelect = sSelect.Replace("callaza_parameter1", (callaza_a_clsAddOn.CALLAZA_p_TablePrefix == 2 ? callaza_a_clsAddOn.CALLAZA_p_AddOnCode : callaza_a_clsAddOn.CALLAZA_p_AddOnPrefix));

                // If the select returns no value, the version is 0; otherwise the parent form's
                // CALLAZA_m_ParseInt reads it.
                string callaza_v_sVersion = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect);
                int callaza_v_iVersion = callaza_v_sVersion == "" ? 0 : callaza_i_clsParentForm.CALLAZA_m_ParseInt(callaza_v_sVersion);
                int callaza_v_iStep = 0;
                // The iterator always stays one ahead of the step, so a matching block sets the
                // version to the next step.
                int callaza_v_iIterator = callaza_v_iStep + 1;
                if (bRetValue)
                {
                    // Each block fires only when the version equals its step. Starting from 0, the
                    // first block gives 1 and the second gives 2. Starting from 1, the result is
                    // 2, and any other value is left unchanged.
                    if (callaza_v_iVersion == callaza_v_iStep)
                    {
                        callaza_v_iVersion = callaza_v_iIterator;
                    }
                }
                callaza_v_iStep++;
                callaza_v_iIterator++;

                if (bRetValue)
                {
                    if (callaza_v_iVersion == callaza_v_iStep)
                    {
                        callaza_v_iVersion = callaza_v_iIterator;
                    }
                }
                callaza_v_iStep++;
                callaza_v_iIterator++;

            }

			#endregion Read SqlSource

			return bRetValue;
		}

		#endregion Methods
	}
}
