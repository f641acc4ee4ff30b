/*
 * Checks a usage count against a limit for four specific form types, with both numbers read from
 * the CALLAZA_DEMO SQL source. When the count has reached the limit, the check returns false and
 * builds a localized message that includes the limit. The overloads chain down to the
 * five-argument version, filling in defaults: a discarded message, adding set to true and an empty
 * module code. The parent form is kept in a static field that the static constructor clears and
 * every check overwrites, and a static switch can turn the check off.
 */
using System;
using CALLAZA.Base;
using CALLAZA.Base.SBO_Base;
using sapb1;
using System.ComponentModel.Design;

namespace CALLAZA.INTRASTAT
{
    public partial class CALLAZA_DEMO
    {
        #region Variables

        /// <summary>
        /// Used both as the middle part of the SQL source file path and as the form key for message
        /// lookups.
        /// </summary>
        private const string callaza_i_sFormName = "CALLAZA_DEMO";

        /// <summary>
        /// Static, so it holds the message from the most recent failed check and is shared by all
        /// callers.
        /// </summary>
        private static string callaza_i_sErrMsg = "";

        /// <summary>
        /// On by default. Setting CALLAZA_p_UseDemo to false makes every check return true.
        /// </summary>
        private static bool callaza_i_bUseDemo = true;

        #endregion Variables


        #region Static constructors

        /// <summary>
        /// Static Constructor
        /// </summary>
        static CALLAZA_DEMO()
        {
            callaza_i_clsParentForm = null;
        }

        #endregion Static constructors

        #region Properties

        /// <summary>
        /// Static, so turning it off affects every later check in the process, and no query runs
        /// while it is off.
        /// </summary>
        public static bool CALLAZA_p_UseDemo
        {
            get { return callaza_i_bUseDemo; }
            set { callaza_i_bUseDemo = value; }
        }

        #endregion Properties


        #region Methods

        public static bool CALLAZA_m_CheckDemo(object callaza_a_ParentObject, CALLAZA_Bussiness callaza_a_clsBussiness)
        {
            string callaza_v_sErrorMessage = "";
            return CALLAZA_m_CheckDemo(callaza_a_ParentObject, callaza_a_clsBussiness, out callaza_v_sErrorMessage);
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
            bool callaza_v_bRetValue = true;
            callaza_a_sErrorMessage = "";

            CALLAZA.Base.DataSupply.CALLAZA_DataSupply callaza_v_obj = null;
            try
            {
                // A null parent also skips the check and returns true.
                if (callaza_i_bUseDemo && callaza_a_ParentObject != null)
                {
                    string callaza_v_sSelect = "";
                    // A parent that is not a CALLAZA_Form fails this cast, and the exception
                    // leaves through the rewrap below.
                    callaza_i_clsParentForm = (CALLAZA.Base.Form.CALLAZA_Form)callaza_a_ParentObject;

                    // Matching uses the full type name, so any other form type leaves the select
                    // empty and passes.
                    string callaza_v_sFormName = callaza_a_ParentObject.GetType().FullName;
                    if (callaza_v_sFormName == "CALLAZA.INTRASTAT.CALLAZA_FDPOLU" || callaza_v_sFormName == "CALLAZA.INTRASTAT.CALLAZA_FDPOLZ" || callaza_v_sFormName == "CALLAZA.INTRASTAT.CALLAZA_FDPOLCZ" || callaza_v_sFormName == "CALLAZA.INTRASTAT.CALLAZA_FZDOK")
                    {
                        callaza_v_sSelect = callaza_a_clsBussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsParentForm.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + callaza_i_clsParentForm.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 1);
                    }

                    if (callaza_v_sSelect != "")
                    {
                        callaza_v_obj = new CALLAZA.Base.DataSupply.CALLAZA_DataSupply(callaza_i_clsParentForm.CALLAZA_p_AddOn.CALLAZA_p_SboCompany, callaza_v_sSelect);
                        // If the query returns no rows, the check passes.
                        if (callaza_v_obj.CALLAZA_p_Rows.Count > 0)
                        {
                            // Both "cnt" and "lim" must parse as integers, and a parse failure
                            // comes out through the "CheckDemo :: " rewrap.
                            int callaza_v_iCount = int.Parse(callaza_v_obj.CALLAZA_p_Rows[0].CALLAZA_p_Columns["cnt"].CALLAZA_p_Value);
                            int callaza_v_iLimit = int.Parse(callaza_v_obj.CALLAZA_p_Rows[0].CALLAZA_p_Columns["lim"].CALLAZA_p_Value);

                            // Example with cnt 5 and lim 5: when adding, 5 >= 5 and the check
                            // fails; when not adding, the count becomes 4 and the check passes.
                            if (!callaza_a_bAdd)
                            {
                                callaza_v_iCount = callaza_v_iCount-1;
                            }

                            if (callaza_v_iCount >= callaza_v_iLimit)
                            {
                                callaza_v_bRetValue = false;
                                // The message is a fixed text plus a second text whose key comes
                                // from the row's "msg" column, with %par1% replaced by the limit.
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsParentForm.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CheckDemo_00");
                                string callaza_v_sMsg = callaza_v_obj.CALLAZA_p_Rows[0].CALLAZA_p_Columns["msg"].CALLAZA_p_Value;
                                callaza_i_sErrMsg += CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsParentForm.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, callaza_v_sMsg);
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_v_iLimit.ToString());
                                callaza_a_sErrorMessage = callaza_i_sErrMsg;
                            }
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                // Any failure, including a failed cast, query or parse, reaches the caller as a
                // plain Exception whose message starts with "CheckDemo :: ".
                throw new Exception("CheckDemo :: " + Ex.Message);
            }
            finally
            {
                // The data supply is disposed on every path, including after an exception.
                if (callaza_v_obj != null)
                { 
                    callaza_v_obj.Dispose(); 
                }
            }
            return callaza_v_bRetValue;
        }

        #endregion Methods
    }
}
